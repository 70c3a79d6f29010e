// Stand-in for VectorDraw's IFC reader and view (a CAD engine and renderer, not available here): reads a small IFC subset. Written from the module's calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace vdIFC
{
    #region STEP values
    /// <summary>#123</summary>
    internal sealed class StepRef { public ulong Id; }
    /// <summary>.ELEMENT.</summary>
    internal sealed class StepEnum { public string Value; }
    /// <summary>IFCLABEL('x'): a value with its type name.</summary>
    internal sealed class StepTyped { public string Name; public object Value; }
    /// <summary>#id = NAME(args); Name is "" for a complex instance.</summary>
    internal sealed class StepRecord { public ulong Id; public string Name; public List<object> Args; }
    #endregion

    /// <summary>Reads ISO-10303-21 text: the header's schema and the instances of the DATA sections.</summary>
    internal sealed class StepReader
    {
        #region Fields
        private readonly string m_text;
        private int m_pos;
        #endregion

        #region Results
        public string Schema = "";
        public readonly List<StepRecord> Records = new List<StepRecord>();
        #endregion

        public StepReader(string text) { m_text = text; }

        #region Sections
        public void Read()
        {
            SkipWs();
            if (ReadKeyword() != "ISO-10303-21") throw Error("the file does not start with ISO-10303-21;");
            Expect(';');
            if (ReadKeyword() != "HEADER") throw Error("HEADER; expected");
            Expect(';');
            for (string kw; (kw = ReadKeyword()) != "ENDSEC";)
            {
                List<object> args = ReadList();
                Expect(';');
                if (kw == "FILE_SCHEMA" && args.Count > 0 && args[0] is List<object> names && names.Count > 0)
                    Schema = names[0] as string ?? "";
            }
            Expect(';');
            bool data = false;
            // In this stub the file may end without the END-ISO-10303-21; line that ISO 10303-21
            // requires, because the loop also stops when no text is left.
            for (string kw; Peek() != '\0' && (kw = ReadKeyword()) != "END-ISO-10303-21";)
            {
                if (kw != "DATA") throw Error("DATA; expected, found " + kw);
                data = true;
                if (Peek() == '(') ReadList();
                Expect(';');
                while (Peek() == '#') Records.Add(ReadRecord());
                if (ReadKeyword() != "ENDSEC") throw Error("ENDSEC; expected");
                Expect(';');
            }
            if (!data) throw Error("no DATA section");
        }

        private StepRecord ReadRecord()
        {
            m_pos++;
            var rec = new StepRecord { Id = ReadId() };
            Expect('=');
            if (Peek() == '(') { rec.Name = ""; rec.Args = ReadList(); }
            else { rec.Name = ReadKeyword(); rec.Args = ReadList(); }
            Expect(';');
            return rec;
        }
        #endregion

        #region Values
        private object ReadValue()
        {
            char c = Peek();
            switch (c)
            {
                case '$': case '*': m_pos++; return null;
                case '\'': return ReadString();
                case '"': return ReadBinary();
                case '(': return ReadList();
                case '#': m_pos++; return new StepRef { Id = ReadId() };
            }
            if (c == '.' && m_pos + 1 < m_text.Length && char.IsLetter(m_text[m_pos + 1]))
            {
                int end = m_text.IndexOf('.', m_pos + 1);
                if (end < 0) throw Error("unterminated enumeration");
                var en = new StepEnum { Value = m_text.Substring(m_pos + 1, end - m_pos - 1).ToUpperInvariant() };
                m_pos = end + 1;
                return en;
            }
            if (char.IsDigit(c) || c == '-' || c == '+' || c == '.') return ReadNumber();
            if (char.IsLetter(c) || c == '_' || c == '!')
            {
                string name = ReadKeyword();
                List<object> args = ReadList();
                // Only the first item of the list is kept. That suits a typed value such as
                // IFCLABEL('x'), but unlike a full ISO 10303-21 reader it drops every attribute
                // after the first in each part of a complex instance.
                return new StepTyped { Name = name, Value = args.Count > 0 ? args[0] : null };
            }
            throw Error("unexpected character '" + c + "'");
        }

        private List<object> ReadList()
        {
            Expect('(');
            var list = new List<object>();
            if (Peek() == ')') { m_pos++; return list; }
            while (true)
            {
                list.Add(ReadValue());
                char c = Peek();
                if (c == ',') m_pos++;
                else if (c == ')') { m_pos++; return list; }
                else if (c == '\0') throw Error("unterminated list");
                // otherwise the parts of a complex instance follow each other without commas
            }
        }

        private object ReadNumber()
        {
            int start = m_pos;
            while (m_pos < m_text.Length && "0123456789+-.Ee".IndexOf(m_text[m_pos]) >= 0) m_pos++;
            string s = m_text.Substring(start, m_pos - start);
            if (s.IndexOfAny(new[] { '.', 'E', 'e' }) < 0 && long.TryParse(s, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out long l))
                return l;
            if (double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out double d)) return d;
            throw Error("bad number '" + s + "'");
        }

        private ulong ReadId()
        {
            int start = m_pos;
            while (m_pos < m_text.Length && char.IsDigit(m_text[m_pos])) m_pos++;
            if (!ulong.TryParse(m_text.Substring(start, m_pos - start), NumberStyles.None, CultureInfo.InvariantCulture, out ulong id))
                throw Error("instance number expected after #");
            return id;
        }

        /// <summary>'...' with '' for a quote and the \X\, \X2\, \X4\, \S\, \\ and \P.\ escapes.</summary>
        private string ReadString()
        {
            var sb = new StringBuilder();
            m_pos++;
            while (true)
            {
                if (m_pos >= m_text.Length) throw Error("unterminated string");
                char c = m_text[m_pos++];
                if (c == '\'')
                {
                    if (m_pos < m_text.Length && m_text[m_pos] == '\'') { sb.Append('\''); m_pos++; continue; }
                    return sb.ToString();
                }
                if (c != '\\') { if (c != '\r' && c != '\n') sb.Append(c); continue; }
                // In this stub \P.\ is passed over and \S\ always adds 128 to the next character,
                // as in ISO 8859-1, whereas ISO 10303-21 reads \S\ in the part chosen by the last
                // \P.\. An unknown escape keeps its backslash.
                if (Rest("\\")) { sb.Append('\\'); m_pos += 1; }
                else if (Rest("X\\")) { sb.Append((char)Hex(m_pos + 2, 2)); m_pos += 4; }
                else if (Rest("S\\")) { sb.Append((char)(m_text[m_pos + 2] + 128)); m_pos += 3; }
                else if (Rest("P") && m_pos + 2 < m_text.Length && m_text[m_pos + 2] == '\\') m_pos += 3;
                else if (Rest("X2\\") || Rest("X4\\"))
                {
                    int width = m_text[m_pos + 1] == '2' ? 4 : 8;
                    m_pos += 3;
                    while (!Rest("\\X0\\"))
                    {
                        int code = Hex(m_pos, width);
                        sb.Append(width == 4 ? ((char)code).ToString() : char.ConvertFromUtf32(code));
                        m_pos += width;
                    }
                    m_pos += 4;
                }
                else sb.Append('\\');
            }
        }

        private string ReadBinary()
        {
            int end = m_text.IndexOf('"', m_pos + 1);
            if (end < 0) throw Error("unterminated binary");
            // The binary value comes back as the raw text between the quotes, leading digit
            // included, and is not decoded to bits as ISO 10303-21 defines it.
            string s = m_text.Substring(m_pos + 1, end - m_pos - 1);
            m_pos = end + 1;
            return s;
        }

        private int Hex(int at, int width)
        {
            if (at + width > m_text.Length || !int.TryParse(m_text.Substring(at, width), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out int v))
                throw Error("bad escape in string");
            return v;
        }

        private bool Rest(string s) => string.CompareOrdinal(m_text, m_pos, s, 0, s.Length) == 0;
        #endregion

        #region Lexing
        private string ReadKeyword()
        {
            SkipWs();
            int start = m_pos;
            while (m_pos < m_text.Length && (char.IsLetterOrDigit(m_text[m_pos]) || "_-!".IndexOf(m_text[m_pos]) >= 0)) m_pos++;
            if (m_pos == start) throw Error("keyword expected");
            return m_text.Substring(start, m_pos - start).ToUpperInvariant();
        }

        private void Expect(char c)
        {
            if (Peek() != c) throw Error("'" + c + "' expected");
            m_pos++;
        }

        /// <summary>The next significant character ('\0' at the end), after white space and comments.</summary>
        private char Peek()
        {
            SkipWs();
            return m_pos < m_text.Length ? m_text[m_pos] : '\0';
        }

        private void SkipWs()
        {
            while (m_pos < m_text.Length)
            {
                if (char.IsWhiteSpace(m_text[m_pos])) m_pos++;
                else if (Rest("/*"))
                {
                    int end = m_text.IndexOf("*/", m_pos + 2, StringComparison.Ordinal);
                    if (end < 0) throw Error("unterminated comment");
                    m_pos = end + 2;
                }
                else break;
            }
        }

        private InvalidDataException Error(string what)
        {
            int line = 1;
            for (int i = 0; i < m_pos && i < m_text.Length; i++) if (m_text[i] == '\n') line++;
            if (m_pos >= m_text.Length) what = "unexpected end of file, " + what;
            return new InvalidDataException("line " + line + ": " + what);
        }
        #endregion
    }
}
