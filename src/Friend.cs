/*
 * A teammate that walks along its starting facing while the current player has the ball, and
 * otherwise steers toward the ball at twice its starting speed, moving only while its second child
 * is visible. It sets activated when FieldManager reports an entered field whose id matches its
 * parent Field. When the ball touches it while the current player is tapped and not dribbling, it
 * takes over: it adds a Player copying another Player's settings, takes the ball, points the
 * InputController at itself and destroys the old Player and this component.
 */
using UnityEngine;

public class Friend : MonoBehaviour {

    public Transform ballPosition;
    public bool activated;
    private Vector3 dir;
    private Vector3 originalDir;
    private float originalSpeed;
    public float speed = 5f;

    // Use this for initialization
    void Awake () {
        init();
    }

    void init() {        
        dir = transform.forward;
        dir = dir.normalized;
        this.originalDir = dir;
        this.originalSpeed = speed;

        // Static event subscription; OnDestroy removes it so a destroyed Friend stops being
        // called.
        FieldManager.OnEnterFieldEvent += onBallEnterField;
    }

    void onBallEnterField(int id) {
        if(id == gameObject.transform.parent.GetComponent<Field>().fieldId) {
            activated=true;
        }
    }

    void OnDestroy()
    {
        FieldManager.OnEnterFieldEvent -= onBallEnterField;
    }

    // Update is called once per frame
    void Update () {
        
        if (!this.transform.GetChild(1).GetComponent<Renderer>().isVisible)
            return;

        if (Player.currentPlayer.hasBall())
        {
            this.dir = this.originalDir;
            this.speed = this.originalSpeed;
            this.transform.forward = dir;
        } else
        {
            Vector3 directionTowardsBall = (Ball.currentBall.transform.position - this.transform.position).normalized;
            dir = Vector3.Lerp(this.dir, directionTowardsBall, Time.deltaTime * 5);

            this.transform.forward = dir.normalized;
            this.speed = 2 * this.originalSpeed;
        }

        transform.position += dir * speed * Time.deltaTime;        
        
    }

    void OnTriggerEnter(Collider collider)
    {        
        Ball ballCollided = collider.GetComponent<Ball>();
        if (!Player.currentPlayer.isDribbling &&
            Player.currentPlayer.isTapped && 
            ballCollided != null)
        {
            
            Player playerTeammate = FindObjectOfType<Player>();

            // The new Player takes tuning values from the Player found in the scene but uses this
            // object's ballPosition.
            Player newPlayer = gameObject.AddComponent<Player>();
            newPlayer.runSpeed = playerTeammate.runSpeed;
            newPlayer.kickForce = playerTeammate.kickForce;
            newPlayer.ballPosition = ballPosition;
            newPlayer.staminaMax = playerTeammate.staminaMax;
            newPlayer.tiredSpeedModifier = playerTeammate.tiredSpeedModifier;
            newPlayer.staminaIndicator = playerTeammate.staminaIndicator;
            newPlayer.staminaDecay = playerTeammate.staminaDecay;
            dir = originalDir;
            transform.forward = dir;
            newPlayer.TakeBall(ballCollided);
            InputController inputController = FindObjectOfType<InputController>();
            inputController.target = transform;
            // Removing both old components leaves the new Player driving this object.
            Destroy(playerTeammate);
            Destroy(this);

        }
    }




}
