namespace iTK_UniversalCore.ViewModels
{
    /// <summary>
    /// Explicit values are kept so that stored step numbers still map to the same steps.
    /// </summary>
    public enum WizardStep
    {
        AutoRenew=0,
        SelectMethod=1,
        VerifyCode=2,
        Silent=3, // this one cannot be changed, we need to keep backwards compatible below levels
    }
}
