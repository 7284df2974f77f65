/*
 * Splits an input string into tokens for a small script language, inside a Windows Forms form
 * whose constructor does nothing. set_event loads the text and rewinds the cursor ent_num. Each
 * gettoken call then reads one token from that cursor, using ostr for the current character and
 * the static regex helpers to classify it. The token's text is left in token_str.
 */
using System;
using System.Windows.Forms;

namespace stm32gpu
{
    public class ScriptEditor : System.Windows.Forms.Form
    {

        public ScriptEditor()
        {
        }

        public enum TOKENTYPE
        {
            UNKNOWN, OVER, DELIMITER, NUMBER, ASCII, STRING, KEYWORD, QUOTE
        }

        private string[] keys = { "if", "else", "for", "while", "def", "return", null };
        enum Kind { KEY, TYPE, FUNC, VAR, NONE };
        enum Tag { STRING, INTEGER, FLOAT, IDENTIFIER, OP, ENDP };
        /// <summary>
        /// Entries line up by position with Tag, so tages[(int)Tag.OP] is "OP". The same holds for
        /// types with Type, plus a trailing null, and for kinds with Kind.
        /// </summary>
        private string[] tages = { "STRING", "INTEGER", "FLOAT", "IDENTIFIER", "OP", "$ENDP" };

        private string[] types = { "void", "byte", "int", "float", "$str", "$fcall", "$obj", "$label", null };
        enum Type { VOID, BYTE, I32, F32, STR, FCALL, OBJ, LABEL }
        private string[] kinds = { "KEY", "TYPE", "FUNC", "VAR", "NONE" };
        private const int NIL = -1;
        private const int LEN = 32;
        private const int MAX_ARGS = 100;
        private const int SYM_TABLE_MAX = 100;
        private const int TMP_TABLE_MAX = 100;
        private const int STR_TABLE_MAX = 100;
        const string SPACE = " \t\n\r";
        private const string ALPHA = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ";
        private const string DIGIT = "0123456789";
        const string OPERATOR = "+-*/%<=>!&|^";


        enum OpCode
        {
            NOP, SET, ADD, SUB, MUL, DIV, MOD, GOTO, FUNCTION, ENDF, PARAM, RET, CALL, ARG, IF1, IF0, PLUS, MINUS, LAND, LOR, AND, OR, XOR, NOT, GT, LT, GE, LE, EQ, NE
        };
        /// <summary>
        /// Spellings line up by position with OpCode: 30 entries, then a null. OpCode.GE is 26, and
        /// ops[26] is "&gt;=".
        /// </summary>
        private string[] ops = { "", "=", "+", "-", "*", "/", "%", "goto", "function", "endf", "param", "ret", "call", "arg", "if1", "if0", "++", "--", "&&", "||", "&", "|", "^", "!", ">", "<", ">=", "<=", "==", "!=", null };

        struct Symbol
        {
            int strIdx;
            Type type;
            float f;
            int i;
            int addr;
        };

        char[] token = new char[LEN];
        int tokenIdx = 0;
        string src;
        int src_index = 0;
        int symTop = 1;
        int strTop = 0;

        private int ent_num = 0;
        private string obj_ent = "";
        private string token_str = "";


        /// <summary>
        /// Call this before gettoken, which reads obj_ent from the cursor. A null string makes ostr
        /// throw when it reads Length.
        /// </summary>
        public void set_event(string eevent_str)
        {
            obj_ent = eevent_str;
            ent_num = 0;
        }
        /// <summary>
        /// Always returns a one-character string, or "\0" once the cursor is at or past the end.
        /// "\0" matches none of the tests in gettoken, which is what ends every scanning loop at
        /// the end of the text.
        /// </summary>
        private string ostr()
        {
            if (ent_num >= obj_ent.Length)
                return "\0";
            return (obj_ent.Substring(ent_num, 1));
        }

        /// <summary>
        /// Skips plain spaces only, then picks the token kind from the first character and consumes
        /// the longest run. Example: for "ab12 34" the first call gives STRING "ab12", the next
        /// gives NUMBER "34", and the third gives OVER.
        /// </summary>
        private TOKENTYPE gettoken()
        {
            token_str = "";
            //1.跳过空格     
            while (ostr().Equals(" "))
                ent_num++;
            //2.字母识别
            if (isstr(ostr()))
            {
                token_str += ostr();
                ent_num++;
                while (isstrnum(ostr()))
                {
                    token_str += ostr();
                    ent_num++;
                }

                return TOKENTYPE.STRING;
            }
            //3、数字识别
            if (isnum(ostr()))
            {
                token_str += ostr();
                ent_num++;
                while (isnum(ostr()))
                {
                    token_str += ostr();
                    ent_num++;
                }
                return TOKENTYPE.NUMBER;
            }

            //4 引号识别
            if (ostr().Equals("\""))
            {
                // The opening quote is not kept. The loop copies characters until a closing quote
                // or the end of the text, so an unterminated string takes the rest of the input.
                ent_num++;//略过符号

                while (!ostr().Equals("\"") && ent_num < obj_ent.Length)
                {
                    token_str += ostr();
                    ent_num++;
                }
                // Steps over the closing quote. When there was none, the cursor passes Length,
                // which ostr and the end test below still handle.
                ent_num++;
                return TOKENTYPE.QUOTE;
            }
            //5.结束
            if (ent_num >= obj_ent.Length)
                return TOKENTYPE.OVER;
            //6.未知
            return TOKENTYPE.UNKNOWN;
        }

        /// <summary>
        /// All four helpers use '*', so the empty string matches. ostr never returns an empty
        /// string, so this case does not arise inside gettoken.
        /// </summary>
        public static bool isnum(string value)
        {
            string pattern = @"^[0-9]*$";
            return System.Text.RegularExpressions.Regex.IsMatch(value, pattern);
        }

        public static bool isstr(string value)
        {
            string pattern = @"^[a-zA-Z]*$";
            return System.Text.RegularExpressions.Regex.IsMatch(value, pattern);
        }

        public static bool isstrnum(string value)
        {
            string pattern = @"^[a-zA-Z0-9]*$";
            return System.Text.RegularExpressions.Regex.IsMatch(value, pattern);
        }

        /// <summary>
        /// Accepts '-' at any position and any number of times, so "-12", "1-2" and "--" all match.
        /// </summary>
        public static bool isMinusNum(string value)
        {
            string pattern = @"^[-0-9]*$";
            return System.Text.RegularExpressions.Regex.IsMatch(value, pattern);
        }
    }
}
