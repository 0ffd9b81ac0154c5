/*
 * Keeps the most recent log messages in a fixed-size circular buffer while still passing each
 * message to MB2_Log. Every logging method caches one string and overwrites the oldest once the
 * buffer is full. Dump returns the cached messages oldest first, one per line.
 */
using System;
using System.Text;

namespace DigitalOpus.MB.Core{
	/// <summary>
	/// Use one of these if you wish to collect a log of recent actions. This is good for debugging
	/// because Unity's log's can be a mess.
	/// </summary>
	public class ObjectLog
	{
		int nextFreeSlot;
		string[] log;
		
		public ObjectLog(short logLength){
			log = new string[logLength];
		}

		private  void _CacheLogMessage(string m){
			// A zero-length log caches nothing, which also avoids indexing an empty array.
			if (log.Length == 0){
				return;
			}
			log[nextFreeSlot] = m;
			nextFreeSlot++;
			// Wraps back to slot 0: with a length of 3, the fourth message overwrites the first.
			if (nextFreeSlot >= log.Length) nextFreeSlot = 0;
		}
		
		public  void Log(MB2_LogLevel logLevel, string msg, MB2_LogLevel msgLevel){
			MB2_Log.Log(logLevel,msg,msgLevel);
			_CacheLogMessage(msg);
		}

		public  void Error(String format, params System.Object[] args)
		{
			_CacheLogMessage(MB2_Log.Error(format,args));
		}
	
		public void Warn(String format, params System.Object[] args)
		{
			_CacheLogMessage(MB2_Log.Warn(format,args));
		}
		
		public  void Info(String format, params System.Object[] args) 
		{
			_CacheLogMessage(MB2_Log.Info(format,args));
		}
		
		public  void LogDebug(String format, params System.Object[] args)
		{
			_CacheLogMessage(MB2_Log.LogDebug(format,args));
		}
		
		public  void Trace(String format, params System.Object[] args)
		{
			_CacheLogMessage(MB2_Log.Trace(format,args));
		}

		public string Dump(){
			StringBuilder sb = new StringBuilder();
			int iter = 0;
			// A filled last slot means the buffer has wrapped, so the oldest entry sits at
			// nextFreeSlot; otherwise reading starts at 0.
			if (log.Length > 0 && log[log.Length-1] != null){
				iter = nextFreeSlot;
			}
			for (int i=0; i < log.Length; i++){
				int index = (iter + i) % log.Length;
				// Before the buffer wraps, the first empty slot marks the end of the messages.
				if (log[index] == null){
					break;
				}
				sb.AppendLine(log[index]);
			}
			return sb.ToString();
		} 
	}
}
