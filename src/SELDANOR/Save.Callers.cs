namespace SELDANOR
{
    public partial class Save
    {
        /// <summary>Keeps the resource version downloaded; true once it is saved.</summary>
        public static bool setResVerUpdate(int resourceVersion)
        {
            setResVer(resourceVersion);
            return chkResVer() && getResVer() == resourceVersion;
        }
    }
}
