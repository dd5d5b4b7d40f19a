/// <summary>
/// Two enums naming framework services; ServiceType adds DB alongside Database.
/// </summary>
public enum FrameworkServices {
    Advertising,
    Analytics,
    Audio,
    Database,
    Settings,
    UserService
}
public enum ServiceType {
    Analytics,
    Database,
    UserService,
    DB,
}
