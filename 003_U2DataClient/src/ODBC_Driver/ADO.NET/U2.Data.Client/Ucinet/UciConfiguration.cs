using System;
using System.Collections.Generic;
using System.IO;

namespace U2.Data.Client.Ucinet
{
	/// <summary>
	/// The data source configuration of a Ucinet connection (the uci.config settings): the defaults of each
	/// database type, overridden by the KEY=VALUE lines of the file that UCINETCONFIG names, if any.
	/// </summary>
	public sealed class UciConfiguration
	{
		private static readonly string[] s_Defaults =
		{
			"MAXCHAR=255", "MAXVARCHAR=255", "MAXLONGVARCHAR=4096", "SMINTPREC=5", "INTPREC=10", "BIGINTPREC=20",
			"FLOATPREC=15", "REALPREC=7", "DBLPREC=15", "DATEFORM=D2", "PRECISION=YES", "SCALE=YES", "MONEY=YES",
			"UPDATE=YES", "AUTOINC=YES", "CASE=YES", "SEARCH=YES", "TYPENAME=YES", "MARKERNAME=YES", "TXSTART=NONE",
			"TXROLL=NONE", "TXCOMMIT=NONE", "TXBEHAVIOR=1", "SSPPORTNUMBER=31438", "USETGITX=YES", "DESCB4EXEC=YES",
			"EODCODE=930115", "DATEPREC=10", "DATEFETCH=10", "MAXFETCHBUFF=8192", "MAXFETCHCOLS=400", "DSPSIZE=YES",
			"NULLABLE=YES", "UNSIGNED=YES"
		};

		/// <summary>
		/// Returns the settings of a database type, by key.
		/// </summary>
		public SortedList<string, string> GetUciConfiguration(U2DatabaseType pDatabaseType)
		{
			SortedList<string, string> lSettings = new SortedList<string, string>();
			List<string> lLines = new List<string>(s_Defaults);
			string lFile = Environment.GetEnvironmentVariable("UCINETCONFIG");
			if (!string.IsNullOrEmpty(lFile) && File.Exists(lFile))
			{
				lLines.AddRange(File.ReadAllLines(lFile));
			}
			foreach (string lLine in lLines)
			{
				int lEquals = lLine.IndexOf('=');
				if (lEquals > 0)
				{
					lSettings[lLine.Substring(0, lEquals).Trim().ToUpperInvariant()] = lLine.Substring(lEquals + 1).Trim();
				}
			}
			return lSettings;
		}
	}
}
