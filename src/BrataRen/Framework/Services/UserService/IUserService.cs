namespace BrataRen.Framework.Services.UserService {
    /// <summary>
    /// Used to expose the user's identity through the framework.
    /// </summary>
    public interface IUserService {

        string GetUserID();

        string GetIDFA();
    }
}
