// Stand-in for the maker's foundation library (Ats.Foundation), which cannot be had: the logger
// that 003's CLog writes through, handing on to log4net-free console output.
using System;

namespace Ats.Foundation.Utils.Logger
{
	public class BrivalinLog
	{
		private readonly string name;

		public BrivalinLog(string name)
		{
			this.name = name;
		}

		public void Info(object message) { Write("INFO", message); }
		public void Debug(object message) { Write("DEBUG", message); }
		public void Error(object message) { Write("ERROR", message); }

		private void Write(string level, object message)
		{
			Console.WriteLine("{0:HH:mm:ss.fff} {1} {2} {3}", DateTime.Now, level, name, message);
		}
	}

	public class LoggerManager
	{
		private static readonly LoggerManager instance = new LoggerManager();
		private readonly BrivalinLog root = new BrivalinLog("root");

		public static LoggerManager Instance()
		{
			return instance;
		}

		public BrivalinLog GetRootLogger()
		{
			return root;
		}
	}
}
