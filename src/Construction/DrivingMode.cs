/*
 * Two modes with fixed values, where DriveMode is zero and therefore the default.
 */
namespace Construction
{
    public enum DrivingMode
    {
        DriveMode = 0,
        WorkMode = 1
    }
}
