/*
 * Holds one boolean, isUpdated, for a version-check reply.
 */
namespace GarbeRo.Models
{
    public class AppUpdateResponse
    {
        public bool isUpdated { get; set; }
    }
}
