/*
 * Wraps a native SetLocalTime call with a SYSTEMTIME struct that converts to and from DateTime,
 * and collects column/value pairs in three parallel arrays that are then turned into SQL INSERT or
 * UPDATE text. Callers add columns through the typed Add overloads, which all lead to the
 * four-argument Add; that Add lowercases names, skips repeated names and turns empty unquoted
 * values into null. BuildCmd, BuildInsert or BuildUpdate then walk the arrays in the order the
 * columns were added. Clear resets the arrays to empty, so one SqlHelper can build several
 * statements in turn.
 */
using System;
using System.Runtime.InteropServices;
using System.Globalization;

namespace NorleRio {
    internal class SysDate {

        // *** ctor ***
        public SysDate() {
        }

        /// <summary>
        /// The SYSTEMTIME argument is passed by ref, so its eight ushort fields must keep this
        /// declaration order, which the struct's default sequential layout preserves.
        /// </summary>
        [DllImport("coredll.dll")]
        public static extern bool SetLocalTime (ref SYSTEMTIME Time);

        // struct and conversion functions
        public struct SYSTEMTIME {
            public ushort wYear;
            public ushort wMonth;
            public ushort wDayOfWeek;
            public ushort wDay;
            public ushort wHour;
            public ushort wMinute;
            public ushort wSecond;
            public ushort wMilliseconds;

            /// <summary>
            /// Copies each DateTime component with a narrowing cast; the DayOfWeek enum value puts
            /// Sunday at 0 and Saturday at 6.
            /// </summary>
            public void FromDateTime(DateTime time) {
                wYear = (ushort)time.Year;
                wMonth = (ushort)time.Month;
                wDayOfWeek = (ushort)time.DayOfWeek;
                wDay = (ushort)time.Day;
                wHour = (ushort)time.Hour;
                wMinute = (ushort)time.Minute;
                wSecond = (ushort)time.Second;
                wMilliseconds = (ushort)time.Millisecond;
            }

            /// <summary>
            /// Parses tmdt against the exact format under en-US culture, so any month or day names
            /// in it must be English; ParseExact throws FormatException when the text does not
            /// match.
            /// </summary>
            public void FromDateTime(string tmdt, string format) {
                CultureInfo myCultureInfo = new CultureInfo("en-US");
                FromDateTime(DateTime.ParseExact(tmdt, format, myCultureInfo));
            }

            /// <summary>
            /// wDayOfWeek is ignored; the DateTime constructor throws ArgumentOutOfRangeException
            /// for out-of-range fields, such as the zero year and month of a default struct.
            /// </summary>
            public DateTime ToDateTime() {
                return new DateTime(wYear, wMonth, wDay, wHour, wMinute, wSecond,
                    wMilliseconds);
            }

            public static DateTime ToDateTime(SYSTEMTIME time) {
                return time.ToDateTime();
            }
        }


    }
    /// <summary>
    /// make sql statements from a collection of table/field names and corresponding values
    /// </summary>
    class SqlHelper {

        // *** ctor ***
        public SqlHelper() {
            // Clear starts all three arrays at length zero, so AnyQuery and AddToArray never see a
            // null array.
            Clear();
        }

        // *** variables ***
        string[] ColumnList;
        /// <summary>
        /// ValueList and QuotedList run parallel to ColumnList: entry i of each describes the same
        /// column, so the three arrays only grow together.
        /// </summary>
        string[] ValueList;
        bool[] QuotedList;
        System.Globalization.CultureInfo MyCultureInfo = new System.Globalization.CultureInfo("en-US");

        // *** private methods ***
        private void ReDim(ref string[] arr, int length) {
            // A null array is treated as empty, which lets the first Clear initialize the fields.
            if (arr == null) {
                arr = new string[0];
            }
            // Copies as many elements as fit into a new array of the requested length: growing
            // keeps every old entry and leaves new slots at default, shrinking keeps the first
            // length entries. For example, a 3-element array resized to 4 keeps elements 0 to 2,
            // and slot 3 is null.
            string[] temp = new string[length];
            if (length > arr.Length) {
                System.Array.Copy(arr, 0, temp, 0, arr.Length);
                arr = temp;
            } else {
                System.Array.Copy(arr, 0, temp, 0, length);
                arr = temp;
            }
        }

        private void ReDim(ref bool[] arr, int length) {
            if (arr == null) {
                arr = new bool[0];
            }
            bool[] temp = new bool[length];
            if (length > arr.Length) {
                System.Array.Copy(arr, 0, temp, 0, arr.Length);
                arr = temp;
            } else {
                System.Array.Copy(arr, 0, temp, 0, length);
                arr = temp;
            }
        }

        /// <summary>
        /// Grows the array by one, stores s at the old length and returns that position, so the
        /// first item added gets index 0.
        /// </summary>
        int AddToArray(ref string[] ary, string s) {
            int i = ary.Length;
            ReDim(ref ary, i + 1);
            ary[i] = s;
            return i;
        }

        int AddToArray(ref bool[] ary, bool b) {
            int i = ary.Length;
            ReDim(ref ary, i + 1);
            ary[i] = b;
            return i;
        }

        // ***  public methods  ***
        public bool AnyQuery() {
            // True once at least one column has been added since the last Clear.
            return (ColumnList.Length > 0);
        }

        public void Clear() {
            ReDim(ref ColumnList, 0);
            ReDim(ref ValueList, 0);
            ReDim(ref QuotedList, 0);
        }

        public int FindIndex(string colName) {
            // Names are stored lowercased, so the lookup lowers colName too; it returns -1 when
            // the name is absent.
            return Array.IndexOf(ColumnList, colName.ToLower());
        }

        public string FindValue(string colName) {
            String sTemp;
            int colIndex = FindIndex(colName);
            // A missing column yields an empty string, the same result as a stored empty quoted
            // value.
            if (colIndex != -1) {
                sTemp = ValueList[colIndex];
            } else {
                sTemp = "";
            }
            return sTemp;
        }

        /// <summary>
        /// Only the first value for a column is kept: a later Add with the same name, in any letter
        /// case, changes nothing and returns the existing index.
        /// </summary>
        public int Add(string colName, string value, bool quotes, bool trimVal) {
            int colIndex = FindIndex(colName);
            if (colIndex == -1) {
                string strVal;
                if (trimVal) {
                    strVal = value.Trim();
                } else {
                    strVal = value;
                }
                // An empty unquoted value becomes the SQL literal null, so Add("qty", "", false)
                // later emits qty=null; an empty quoted value stays empty and is written as ''.
                if (strVal.Length == 0 && quotes == false) {
                    strVal = "null";
                }
                // These three AddToArray calls must stay together so the parallel arrays keep
                // equal lengths and aligned indexes.
                colIndex = AddToArray(ref ColumnList, colName.ToLower());
                AddToArray(ref ValueList, strVal);
                AddToArray(ref QuotedList, quotes);
            }
            return colIndex;
        }

        public int Add(string colName, string value, bool quotes) {

            // Values are trimmed by default, so "  abc " is stored as "abc".
            return Add(colName, value, quotes, true);
        }

        public int Add(string colName, string value) {

            // Plain strings default to quoted.
            return Add(colName, value, true);
        }

        public int Add(string colName, int i) {

            // Numbers are stored unquoted so they appear as bare literals.
            return Add(colName, i.ToString(), false);
        }

        public int Add(string colName, long i) {

            return Add(colName, i.ToString(), false);
        }

        public int Add(string colName, double f) {
            // en-US formatting keeps a dot as the decimal separator, so 2.5 becomes "2.5" even
            // where the current culture uses a comma.
            return Add(colName, f.ToString(MyCultureInfo), false);
        }

        public int Add(string colName, bool b) {
            // Booleans map to the unquoted numbers 1 or 0.
            if (b) {
                return Add(colName, 1);
            } else {
                return Add(colName, 0);
            }
        }

        public int Add(string colName, DateTime dt) {

            // Dates go through the quoted string overload in the yyyyMMdd HH:mm:ss pattern, with a
            // space between the date and time parts.
            return Add(colName, dt.ToString("yyyyMMdd HH:mm:ss", MyCultureInfo));
        }

        // *** command builders ***
        private string FixUp(string Value) {
            // embedded quotes, these two quotes correspond to one embedded quote
            return Value.Replace("'", "''");
        }

        private string FieldFixUp(string Field) {
            // if the field name contains spaces then use double quotes around the field name
            if (Field.IndexOf(' ') >= 0) {
                Field = '\"' + Field + '\"';
            }
            return Field;
        }

        /// <summary>
        /// insert chooses between BuildInsert with VALUES and BuildUpdate; suffix is passed only to
        /// the update path and has no effect on inserts.
        /// </summary>
        public string BuildCmd(string table, bool insert, string suffix) {
            string sCmd;
            if (insert) {
                sCmd = BuildInsert("INSERT INTO " + table);
            } else {
                sCmd = BuildUpdate("UPDATE " + table, suffix);
            }
            return sCmd;
        }

        public string BuildCmd(string table, bool insert) {

            return BuildCmd(table, insert, "");
        }

        public string BuildUpdate(string prefix, string suffix) {
            // build something like:  "UPDATE table SET f1='a', f2='b' WHERE key='k'"
            string sCmd;
            string sVal;               // a value from the value list   

            sCmd = prefix + " SET ";
            // Emits column=value pairs in the order they were added; for example, name (quoted,
            // it's) and qty (unquoted, 5) give "UPDATE t SET name='it''s', qty=5".
            for (int i = 0; i < ColumnList.Length; i++) {
                if (i != 0) {
                    sCmd += ", ";
                }
                sCmd += FieldFixUp(ColumnList[i]) + "=";
                sVal = ValueList[i];
                // An empty value is written as '' whatever its quoted flag.
                if (QuotedList[i] || sVal.Length == 0) {
                    sCmd += "'" + FixUp(sVal) + "'";
                } else {
                    sCmd += sVal;
                }
            }
            // suffix is appended after a single space, and only when it is non-empty.
            if (suffix.Length > 0) {
                sCmd += " " + suffix;
            }
            return sCmd;
        }

        public string BuildUpdate(string prefix) {

            return BuildUpdate(prefix, "");
        }

        public string BuildInsert(string prefix, string mid, string suffix) {
            // build something like:  "INSERT INTO table (f1, f2) VALUES (a, b)"
            // build something like: "INSERT INTO table (f1, f2) SELECT a, b WHERE NOT EXISTS (SELECT * FROM table WHERE key='key')"
            string sCmd;				// all the various parts are put in here, eventually returned
            string sFld;				// a field from the field list
            string sVal;   				// a value from the value list     

            // Fields and values are emitted in the same order, so position i of the field list
            // pairs with position i of the value list.
            sCmd = prefix + " (";
            for (int i = 0; i < ColumnList.Length; i++) {
                if (i != 0) {
                    sCmd += ", ";
                }
                sCmd += FieldFixUp(ColumnList[i]);
            }
            // mid sits between the closing field parenthesis and an opening value parenthesis; for
            // example, mid "VALUES" with values 1 and x (quoted) yields "INSERT INTO t (a, b)
            // VALUES (1, 'x')".
            sCmd += ") " + mid + " (";
            for (int i = 0; i < ValueList.Length; i++) {
                if (i != 0) {
                    sCmd += ", ";
                }
                sVal = ValueList[i];
                if (QuotedList[i] || sVal.Length == 0) {
                    sCmd += "'" + FixUp(sVal) + "'";
                } else {
                    sCmd += sVal;
                }
            }
            // Unlike BuildUpdate, suffix is appended with no separating space, so it must supply
            // its own leading space.
            sCmd += ")" + suffix;
            return sCmd;
        }

        public string BuildInsert(string prefix, string mid) {

            return BuildInsert(prefix, mid, "");
        }

        public string BuildInsert(string prefix) {

            return BuildInsert(prefix, "VALUES", "");
        }
    }
}
