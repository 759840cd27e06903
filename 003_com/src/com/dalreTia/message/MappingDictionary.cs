/*
 * Maps numeric IDs to upper-cased names and back, loaded from a text mapping file. A shared
 * instance is created on the first call to instance(); setting MappingFile discards both tables
 * and rebuilds them line by line through parserMappingLine. When no table is loaded, getNameByID
 * gives the ID as decimal text and getIDByName gives 4096. Both tables are filled from the same
 * items, so a later line with a repeated ID or name replaces the earlier entry in that table only.
 */
using System;
using System.Text;
using System.IO;
using System.Collections;
using com.dalreTia.utils;

namespace com.dalreTia.message
{
    public sealed class MappingDictionary
    {
        /// <summary>
        /// One parsed line: the ID, the upper-cased name, and the flag and extension text, which
        /// stay empty when the line omits them.
        /// </summary>
        internal class MappingItem
        {
            MappingDictionary outer;
            internal short m_nID;
            internal string m_szStr;
            internal string m_Flag;
            internal string m_Extension;

            public MappingItem(MappingDictionary owner)
            {
                setOuter(owner);
            }

            void setOuter(MappingDictionary owner)
            {
                outer = owner;
            }

            public MappingDictionary getOuter()
            {
                return outer;
            }
        };

        static MappingDictionary instance_;
        string m_szMappingFile;
        /// <summary>
        /// ID-to-item table keyed by boxed short values; null when no file is loaded or loading
        /// failed.
        /// </summary>
        Hashtable m_MapTable;
        Hashtable m_MapRevrsTable;

        public string MappingFile
        {
            get
            {
                return m_szMappingFile;
            }
            set
            {
                // A null file name is ignored and leaves the current tables in place.
                if (value == null)
                    return;
                m_szMappingFile = value;
                clearMap();
                loadMap();
            }
        }

        /// <summary>
        /// Created on first call with no locking; the public constructor still allows separate
        /// instances.
        /// </summary>
        public static MappingDictionary instance()
        {
            if (instance_ == null)
                instance_ = new MappingDictionary();
            return instance_;
        }

        public string getNameByID(short nID)
        {
            if (m_MapTable == null)
            {
                return nID + "";
            }
            MappingItem kPair = getMappingItemByID(nID);
            if (kPair != null)
                return kPair.m_szStr;

            return nID + "";
        }

        /// <summary>
        /// Names are matched after ToUpper, so case is ignored; 4096 comes back for a null name, no
        /// table, or an unknown name.
        /// </summary>
        public short getIDByName(string strName)
        {
            if (m_MapRevrsTable == null || strName == null)
                return 4096;

            MappingItem kPair = getMappingItemByName(strName);
            if (kPair != null)
                return kPair.m_nID;

            return 4096;
        }

        void loadMap()
        {
            if (m_szMappingFile == null)
                return;

            StreamReader oIn = null;
            string szLine = null;

            m_MapTable = Hashtable.Synchronized(new Hashtable());
            m_MapRevrsTable = Hashtable.Synchronized(new Hashtable());
            // Only IOException is caught, which nulls both tables; a FormatException or
            // OverflowException from stringToID is not caught here and leaves the tables holding
            // the lines read so far.
            try
            {
                oIn = new StreamReader(new StreamReader(m_szMappingFile, Encoding.Default).BaseStream, new StreamReader(m_szMappingFile, Encoding.Default).CurrentEncoding);
                while ((szLine = oIn.ReadLine()) != null)
                {
                    MappingItem kPair = parserMappingLine(szLine);
                    if (kPair != null)
                    {
                        m_MapTable[kPair.m_nID] = kPair;
                        m_MapRevrsTable[kPair.m_szStr] = kPair;
                    }
                }
                oIn.Close();
            }
            catch (IOException e)
            {
                m_MapTable = null;
                m_MapRevrsTable = null;
                CLog.printError(160, 1, "load mapping file error: " + e);
            }
        }

        /// <summary>
        /// Empties and nulls both tables, so lookups fall back until loadMap fills them again.
        /// </summary>
        void clearMap()
        {
            if (m_MapTable != null)
            {
                IEnumerator iter = m_MapTable.Values.GetEnumerator();
                while (iter.MoveNext())
                {
                    MappingItem kPair = (MappingItem)iter.Current;
                    kPair = null;
                }
            }

            if (m_MapTable != null)
            {
                m_MapTable.Clear();
                m_MapTable = null;
            }

            if (m_MapRevrsTable != null)
            {
                m_MapRevrsTable.Clear();
                m_MapRevrsTable = null;
            }
        }

        /// <summary>
        /// Splits a line into up to four fields separated by spaces or tabs. A double-quoted field
        /// may contain spaces. Empty or blank lines, lines without an ID and lines starting with
        /// '#' give null.
        /// </summary>
        MappingItem parserMappingLine(string szLine)
        {
            // '#' marks a comment only in the first column; a line with spaces before '#' is
            // parsed like any other.
            if (szLine == null || szLine.Length == 0 || szLine[0] == '#')
                return null;

            // The first field goes to szName and the second to szID, then flag and extension;
            // MAPPING_SECTION_SPACE marks that all four are taken.
            const int MAPPING_SECTION_ID = 0;
            const int MAPPING_SECTION_SPACE = 1;
            const int MAPPING_SECTION_NAME = 2;
            const int MAPPING_SECTION_FLAG = 3;
            const int MAPPING_SECTION_EXTEN = 4;

            MappingItem kPair = null;

            string szID = "";
            string szName = "";
            string szFlag = "";
            string szExtension = "";
            StringBuilder buf = new StringBuilder();
            // bQuoteFlag is 1 outside quotes and 0 inside; bCommitFlag is 1 once the buffer holds
            // characters not yet committed to a field.
            int bQuoteFlag = 1;
            int bCommitFlag = 0;

            int curSection = MAPPING_SECTION_ID;

            for (int i = 0; i < szLine.Length; i++)
            {
                char letter = szLine[i];

                if (letter == '"')
                {
                    // An opening quote only switches into quoted mode; the quote itself is not
                    // stored.
                    if (bQuoteFlag == 1)
                    {
                        bQuoteFlag = 0;
                        continue;
                    }

                    // A closing quote commits the buffer even when it is empty, so two quotes in a
                    // row give an empty field.
                    if (curSection == MAPPING_SECTION_ID)
                    {
                        szName = buf.ToString();
                        curSection = MAPPING_SECTION_NAME;
                    }
                    else if (curSection == MAPPING_SECTION_NAME)
                    {
                        szID = buf.ToString();
                        curSection = MAPPING_SECTION_FLAG;
                    }
                    else if (curSection == MAPPING_SECTION_FLAG)
                    {
                        szFlag = buf.ToString();
                        curSection = MAPPING_SECTION_EXTEN;
                    }
                    else if (curSection == MAPPING_SECTION_EXTEN)
                    {
                        szExtension = buf.ToString();
                        curSection = MAPPING_SECTION_SPACE;
                    }
                    else
                    {
                        return null;
                    }
                    buf.Remove(0, buf.Length);
                    bQuoteFlag = 1;
                    bCommitFlag = 0;
                }
                else if (bQuoteFlag == 1 && (letter == ' ' || letter == '\t'))
                {
                    // Outside quotes a space or tab ends the current field; repeated whitespace is
                    // skipped because nothing is waiting to be committed.
                    if (bCommitFlag == 1)
                    {
                        if (curSection == MAPPING_SECTION_ID)
                        {
                            szName = buf.ToString();
                            curSection = MAPPING_SECTION_NAME;
                        }
                        else if (curSection == MAPPING_SECTION_NAME)
                        {
                            szID = buf.ToString();
                            curSection = MAPPING_SECTION_FLAG;
                        }
                        else if (curSection == MAPPING_SECTION_FLAG)
                        {
                            szFlag = buf.ToString();
                            curSection = MAPPING_SECTION_EXTEN;
                        }
                        else if (curSection == MAPPING_SECTION_EXTEN)
                        {
                            szExtension = buf.ToString();
                            curSection = MAPPING_SECTION_SPACE;
                        }
                        else
                        {
                            // A fifth field makes the whole line invalid.
                            return null;
                        }
                        buf.Remove(0, buf.Length);
                        bCommitFlag = 0;
                    }
                    else
                    {
                        continue;
                    }
                }
                else
                {
                    // Any other character, and spaces inside quotes, join the current field.
                    bCommitFlag = 1;
                    buf.Append(letter);
                }
            }

            // At end of line the buffer is committed to the current section, even inside an
            // unclosed quote; the line ORDER 35 leaves szName ORDER and commits 35 as szID here.
            if (curSection == MAPPING_SECTION_ID)
            {
                szName = buf.ToString();
                curSection = MAPPING_SECTION_NAME; ;
            }
            else if (curSection == MAPPING_SECTION_NAME)
            {
                szID = buf.ToString();
                curSection = MAPPING_SECTION_FLAG;
            }
            else if (curSection == MAPPING_SECTION_FLAG)
            {
                szFlag = buf.ToString();
                curSection = MAPPING_SECTION_EXTEN;
            }
            else if (curSection == MAPPING_SECTION_EXTEN)
            {
                szExtension = buf.ToString();
                curSection = MAPPING_SECTION_SPACE;
            }
            else if (buf.Length > 0)
            {
                // Leftover text after four fields rejects the line.
                return null;
            }
            // A blank line or one holding only a name has no ID to convert.
            if (szID.Length == 0)
            {
                return null;
            }

            // Example: a quoted new order, then 35, then x gives name NEW ORDER, ID 35, flag x and
            // an empty extension.
            kPair = new MappingItem(this);
            kPair.m_nID = stringToID(szID);
            kPair.m_Flag = szFlag;
            kPair.m_Extension = szExtension;
            kPair.m_szStr = szName.ToUpper();
            return kPair;
        }

        MappingItem getMappingItemByID(short nID)
        {
            // A missing key gives null from the Hashtable indexer; an int key of the same value
            // would not match these boxed shorts.
            object o = m_MapTable[nID];
            if (o != null)
                return (MappingItem)o;
            return null;
        }

        MappingItem getMappingItemByName(string strName)
        {
            // The argument is upper-cased the same way the names were when loading.
            object o = m_MapRevrsTable[strName.ToUpper()];
            if (o != null)
                return (MappingItem)o;
            return null;
        }

        static short stringToID(string szString)
        {
            // Convert.ToInt16 throws FormatException for non-numeric text and OverflowException
            // outside -32768 to 32767.
            return Convert.ToInt16(szString);
        }

        public MappingDictionary() : base()
        {
            m_szMappingFile = null;
            m_MapTable = null;
            m_MapRevrsTable = null;
        }

        static MappingDictionary()
        {
            instance_ = null;
        }
    };
}
