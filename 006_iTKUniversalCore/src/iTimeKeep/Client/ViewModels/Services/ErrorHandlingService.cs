namespace iTimeKeep.Client.Services
{
    /// <summary>
    /// Shared error handling of the navigation items and services.
    /// </summary>
    public static class ErrorHandlingService
    {
    }
}
