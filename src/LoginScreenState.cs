/// <summary>
/// Login screen states numbered 0 to 5, with CreateAccount at 0 as the default.
/// </summary>
public enum LoginScreenState
{    
    CreateAccount=0,
    LoginAccount,
	SynchAccount,
    RetryConnect,    
    VerifyAccount,
    VerifyLogin
}
