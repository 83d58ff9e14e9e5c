// Stand-in for RemoveDriveByLetter, which can't be had here. There are no removable drives on this
// machine, so no drive is ever removed.
namespace RemoveDriveByLetter
{
    public static class RemoveDriveTools
    {
        public static bool RemoveDrive(string letraUnidade)
        {
            return false;
        }
    }
}
