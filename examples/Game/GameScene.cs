/*
 * Builds the scene in code: a canvas whose UIManager holds the three panels with their labels and
 * buttons, a player with the ball at its feet, three fields of friends, then the field manager,
 * input controller, game controller and camera. GameHost registers Build under "Game", and loading
 * that name runs it with every Awake held back until it returns, so the fields set here are in
 * place when those Awakes run. Behaviours are added in this order, and the frame loop later sends
 * them messages in the same order.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scene "Game", built in code with the objects and inspector values a scene file would hold.
/// </summary>
public static class GameScene {
    public static void Build() {
        GameObject canvas = new GameObject();
        UIManager ui = canvas.AddComponent<UIManager>();
        ui.MainMenuContainer = Child(canvas.transform, Vector3.zero).gameObject;
        ui.PlayButton = Child<Button>(ui.MainMenuContainer);
        ui.MainMenuScoreLabel = Child<Text>(ui.MainMenuContainer);
        ui.InGameUIContainer = Child(canvas.transform, Vector3.zero).gameObject;
        ui.InGameScoreLabel = Child<Text>(ui.InGameUIContainer);
        // The stamina bar has no UIManager field; it reaches the screen only through the player's
        // staminaIndicator.
        Image stamina = Child<Image>(ui.InGameUIContainer);
        ui.GameOverContainer = Child(canvas.transform, Vector3.zero).gameObject;
        ui.GameOverScoreText = Child<Text>(ui.GameOverContainer);
        ui.GameOverPassText = Child<Text>(ui.GameOverContainer);
        ui.HomeButton = Child<Button>(ui.GameOverContainer);

        Player player = new GameObject().AddComponent<Player>();
        // The ball slot sits 0.6 m ahead of the player along +z, and because Transform here has no
        // rotation, it stays ahead in z whichever way the player faces.
        player.ballPosition = Child(player.transform, new Vector3(0, 0, 0.6f));
        player.staminaIndicator = stamina;
        player.staminaMax = 5;
        player.staminaDecay = 1;
        player.tiredSpeedModifier = 0.5f;
        player.runSpeed = 6;
        player.kickForce = 24;

        GameObject ball = new GameObject();
        // The ball is placed on the slot but not parented to it; Ball.Start has the player take it
        // on the first frame.
        ball.transform.position = player.ballPosition.position;
        ball.AddComponent<SphereCollider>().radius = 0.3f;
        ball.AddComponent<Ball>().drag = 3;

        // Three fields of 50 m, each with two friends running up the pitch.
        Field[] fields = new Field[3];
        // Field i starts at z = 50·i, so the fields begin at 0, 50 and 100, and the friends of
        // field 1 stand at z 75 and 95.
        for (int i = 0; i < fields.Length; i++) {
            fields[i] = new GameObject().AddComponent<Field>();
            fields[i].fieldId = i;
            fields[i].transform.position = new Vector3(0, 0, 50 * i);
            AddFriend(fields[i], new Vector3(5, 0, 50 * i + 25));
            AddFriend(fields[i], new Vector3(-5, 0, 50 * i + 45));
        }

        FieldManager fieldManager = new GameObject().AddComponent<FieldManager>();
        fieldManager.fields = fields;
        fieldManager.pitchWidth = 20;
        // A length of 150 covers the three 50 m fields, and a width of 20 puts the side lines at x
        // = ±10, outside the friends at ±5.
        fieldManager.pitchLength = 150;

        InputController input = new GameObject().AddComponent<InputController>();
        input.target = player.transform;
        // With steering 0.01, a drag of 100 pointer units turns the player to (1, 0, 1)
        // normalised, which is 45 degrees.
        input.steering = 0.01f;

        new GameObject().AddComponent<GameController>();

        Follower camera = new GameObject().AddComponent<Follower>();
        // The camera starts 6 up and 8 behind the ball, and Follower keeps that offset from Start
        // on.
        camera.transform.position = ball.transform.position + new Vector3(0, 6, -8);
        camera.target = ball.transform;
    }

    private static void AddFriend(Field field, Vector3 position) {
        GameObject friend = new GameObject();
        friend.transform.position = position;
        // SetParent keeps the world position, so the friend stays where it was placed and becomes
        // a child of its field.
        friend.transform.SetParent(field.transform);
        friend.AddComponent<SphereCollider>().radius = 0.8f;
        Transform ballPosition = Child(friend.transform, new Vector3(0, 0, 0.6f));
        Child<Renderer>(friend);
        Friend script = friend.AddComponent<Friend>();
        script.ballPosition = ballPosition;
        script.speed = 2;
    }

    private static Transform Child(Transform parent, Vector3 localPosition) {
        Transform child = new GameObject().transform;
        // Parenting comes first so that the local position below is taken relative to the parent.
        child.SetParent(parent);
        child.localPosition = localPosition;
        return child;
    }

    private static T Child<T>(GameObject parent) where T : Component, new() {
        return Child(parent.transform, Vector3.zero).gameObject.AddComponent<T>();
    }
}
