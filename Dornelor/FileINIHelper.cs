/*
 * Reads single values from an INI file line by line in managed code. It tracks the current section
 * and matches section and key names without regard to case. The first matching key wins, and blank
 * lines and lines starting with ';' or '#' are skipped.
 */
using System;
using System.IO;
using System.Text;

namespace Dornelor
{
    /// <summary>
    /// INI文件读取助手(托管代码实现)
    /// </summary>
    public class FileINIHelper
    {
        public string IniPath { get; set; }

        public FileINIHelper()
        {
        }

        public FileINIHelper(string iniPath)
        {
            IniPath = iniPath;
        }

        /// <summary>
        /// 读取节点下的键值,找到时写入value并返回true,否则value保持不变
        /// </summary>
        public bool IniReadValue(string section, string key, ref string value)
        {
            // With no path, or a path to a missing file, the method returns false and leaves value
            // untouched.
            if (string.IsNullOrEmpty(IniPath) || !File.Exists(IniPath))
            {
                return false;
            }
            string currSection = null;
            // The file is read again as UTF-8 on every call; nothing is cached.
            foreach (string raw in File.ReadAllLines(IniPath, Encoding.UTF8))
            {
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith(";") || line.StartsWith("#"))
                {
                    continue;
                }
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    // Text inside the brackets is trimmed, so "[ Main ]" sets the section "Main".
                    currSection = line.Substring(1, line.Length - 2).Trim();
                    continue;
                }
                int pos = line.IndexOf('=');
                // pos > 0 skips lines that start with '=' and so have no key.
                if (pos > 0 && string.Equals(currSection, section, StringComparison.OrdinalIgnoreCase)
                    && string.Equals(line.Substring(0, pos).Trim(), key, StringComparison.OrdinalIgnoreCase))
                {
                    // The value is everything after the first '=', so "a=b=c" gives "b=c", and a
                    // comment at the end of the line stays part of the value.
                    value = line.Substring(pos + 1).Trim();
                    return true;
                }
            }
            return false;
        }
    }
}
