/*
 * Reads and writes update file lists, one comma-separated line per file, and parses four-part
 * dotted version strings. UpdateGroup_t loads a list from disk into UpdateFile_t records, counts
 * those still to download, finds files by name and writes the list back in the same line format.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;

namespace cybeZo
{
	public class UpdateFile_t
	{
		public int state;
		public string name = "";
		public string crc = "";
		public int nLen = 0;
		/// <summary>
		/// Parses "name,crc,state,length", for example "a.zip,abc,0,1024". Missing fields keep
		/// their defaults and an unparsable number becomes 0, so a line holding only a name counts
		/// as needing download.
		/// </summary>
		public UpdateFile_t(string text)
		{
			string[] strings = text.Split(',');
			if(strings != null && strings.Length > 0)
			{
				name = strings[0];
				if(strings.Length > 1)
				{
					crc = strings[1];
					if(strings.Length > 2)
					{
						int.TryParse(strings[2], out state);
					}
					if(strings.Length > 3)
					{
						int.TryParse(strings[3], out nLen);
					}
				}
			}
		}

		/// <summary>
		/// Writes the fields in the order the constructor reads them.
		/// </summary>
		public virtual string ToString()
		{
			string strOut = name + "," + crc + "," + state + "," + nLen;
			return strOut;
		}
	}

	public class UpdateGroup_t
	{
		public string fn = "";
		public List<UpdateFile_t> files = new List<UpdateFile_t>();

		public UpdateGroup_t(string _fn, string text)
		{
			fn = _fn;
			string[] strings = text.Split('\n');
			for(int i = 0; i < strings.Length; ++i)
			{
				// Skips blank lines and one-character lines such as a lone carriage return.
				if(!string.IsNullOrEmpty(strings[i]) && strings[i].Length > 1)
				{
					UpdateFile_t ss = new UpdateFile_t(strings[i]);
					files.Add(ss);
				}
			}
		}

		/// <summary>
		/// State 0 marks a file that still needs downloading.
		/// </summary>
		public int NumNeedDown()
		{
			int needdown = 0;
			for(int i=0; i< files.Count; ++i)
			{
				if(files[i].state == 0)
					++needdown;
			}
			return needdown;
		}

        /// <summary>
        /// Matches the name as given or with ".zip" appended; the first match in list order wins.
        /// </summary>
        public UpdateFile_t Find(string model)
        {
            string tarR = model;
            for (int i = 0; i < files.Count;i++ )
            {
                if (files[i].name == tarR || files[i].name == tarR+".zip")
                    return files[i];
            }
            return null;
        }

		public void SaveUpdateGroup(string base_path)
		{
		
			StringBuilder sb = new StringBuilder();

			for (var i = 0; i < files.Count; ++i)
			{
				var file = files[i];
				sb.AppendLine(file.ToString());
			}

			// An empty list writes nothing and leaves any existing file unchanged.
			if (sb.Length == 0)
			{
				return;
			}


			// Plain concatenation, so base_path must end with a separator.
			string path = base_path + fn;

			FileStream fileStream = System.IO.File.OpenWrite(path);

			if(fileStream != null)
			{
				// OpenWrite does not truncate, so the length is reset to drop leftover bytes from
				// a longer earlier file.
				fileStream.SetLength(0);
				byte[] buffers = Encoding.UTF8.GetBytes(sb.ToString());
				fileStream.Write(buffers, 0, buffers.Length);
				fileStream.Close();
			}

		}

		public static UpdateGroup_t LoadUpdateGroup(string base_path, string fn)
		{
			string path = base_path + fn;
			if(File.Exists(path))
			{
				string content = File.ReadAllText(path);
				if(!string.IsNullOrEmpty(content))
				{
					UpdateGroup_t fileTable = new UpdateGroup_t(fn, content);
					return fileTable;
				}
			}
			// Null when the file is missing or empty.
			return null;
		}
	}

    public class VersionCode_t
    {
        int a;
        int b;
        int c;
        int d;
        public VersionCode_t()
        {
        }

        public int GetResVersion()
        {
            return c * 10 + d;
        }

        public void Parse(string key)
        {
            a = b = c = d = 0;
            if (string.IsNullOrEmpty(key))
                return;
            string[] parsing = key.Split('.');
            // Fewer than four parts leaves all of them at zero.
            if (parsing.Length > 3)
            {
                int.TryParse(parsing[0], out a);
                int.TryParse(parsing[1], out b);
                int.TryParse(parsing[2], out c);
                int.TryParse(parsing[3], out d);
            }
        }

        /// <summary>
        /// True only when this version is strictly newer, comparing parts left to right; equal
        /// versions give false.
        /// </summary>
        public bool Compare(VersionCode_t vc)
        {
            if (a > vc.a)
                return true;
            else if (a == vc.a)
            {
                if (b > vc.b)
                    return true;
                else if (b == vc.b)
                {
                    if (c > vc.c)
                        return true;
                    else if (c == vc.c)
                    {
                        if (d > vc.d)
                            return true;
                    }
                }
            }
            return false;
        }
    }
}
