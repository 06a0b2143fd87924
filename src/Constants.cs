/*
 * Holds the module name and an authorization policy name as shared string constants.
 */
namespace Ralmevan.SSMLEditor
{
    public static class Constants
    {
        public const string ModuleName = "Ralmevan.SSMLEditor";
        public const string AuthorizationPolicyName = "SSMLEditor";
    }
}
