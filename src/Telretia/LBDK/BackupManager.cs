// Stand-in for the device save-backup service that TelretiaOnlineProc.CheckGeneric calls at each boot
// (outside code that is not here): it keeps no backup and lets the boot go on.
namespace Telretia.LBDK
{
	public static class BackupManager
	{
		/// <summary>Backs the save data up when the backup interval has passed; the stand-in has nowhere to back up to.</summary>
		public static void backupIfTimePassed()
		{
		}
	}
}
