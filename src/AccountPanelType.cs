/// <summary>
/// Account panel screens, from creating an account and logging in to editing email, password and
/// user name.
/// </summary>
public enum AccountPanelType
{
    Create,
    AccountInfo,
    EditLoginEmail,
    EditPassword,
    Login,
    FirstTimeSignup,
    FaceBookAccountInfo,
    FaceBookName,
    EditUserName
}
