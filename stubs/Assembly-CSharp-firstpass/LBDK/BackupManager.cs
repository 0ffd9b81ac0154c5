// Stand-in for the device save-backup service (Telretia.LBDK.BackupManager) that TelretiaOnlineProc.CheckGeneric
// calls at each boot. It keeps no backup: backupIfTimePassed does nothing.
namespace Telretia.LBDK
{
	public static class BackupManager
	{
		/// <summary>Backs the save data up when the backup interval has passed.</summary>
		public static void backupIfTimePassed()
		{
		}
	}
}
