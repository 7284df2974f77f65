/*
 * Builds and parses serial frames that start with "FELP" and end with a CRC-16. Each
 * lpuart_code_cmd overload fills a 1000-byte scratch buffer with the title, a reserved zero, the
 * type byte and a length byte, then appends a payload chosen by type. It runs crc16_compute over
 * everything written so far with seed 10, stores the CRC low byte first, and returns a copy
 * trimmed to the bytes used. lpuart_log reads this layout back for log frames. check_color_str is
 * a separate hex-colour check.
 */
using System;
using System.Text;

namespace stm32gpu
{
    public class lplib
    {
        /// <summary>
        /// A null str throws at StartsWith. Any number of hex digits passes, so "#FF00aa" and "abc"
        /// are true, while "#" and "#12G" are false.
        /// </summary>
        public bool check_color_str(string str)
        {
            string m_str;
            m_str = str;
            // A leading "#" is optional; an empty str is no colour.
            if (str.StartsWith("#"))
                m_str = str.Substring(1, str.Length - 1);

            return System.Text.RegularExpressions.Regex.IsMatch(m_str, "^[0-9A-Fa-f]+$");
        }

        /// <summary>
        /// Byte-wise CRC-16 with polynomial 0x1021, most significant bit first: each step swaps the
        /// CRC's bytes, folds in the data byte, then applies shifted XORs. A seed of 0 is replaced
        /// by 0xFFFF, so a running CRC that happens to be 0 cannot be continued by passing it back.
        /// </summary>
        public UInt16 crc16_compute(byte[] p_data, int size, ushort p_crc)
        {
            int i;
            UInt16 crc = p_crc;
            if (p_crc == 0) crc = 0xFFFF;
            for (i = 0; i < size; i++)
            {
                crc = (UInt16)((byte)(crc >> 8) | ((crc & 0x00FF) << 8));
                crc ^= p_data[i];
                crc ^= (UInt16)((byte)(crc & 0xFF) >> 4);
                // Masking the low byte to its low 4 bits first makes this equal to crc << 12
                // truncated to 16 bits.
                crc ^= (UInt16)(((UInt16)((crc & 0x00FF) << 8) & 0x0FFF) << 4);
                crc ^= (UInt16)(((crc & 0x00FF) << 4) << 1);
            }
            return crc;
        }

        /// <summary>
        /// Types 0x01, 0x06 and 0x08 send name as ASCII. Types 0x03, 0x1F and 0x24 send the first
        /// len bytes of data. Types 0x02, 0x04 and 0x05 send no payload, and 0x07 sends only the
        /// CRC. Types 0x1E, 0x1F and 0x24 append 0x0A 0x0C after the CRC, outside what it covers.
        /// Type 0x00 and any type without a case return just the 7 header bytes, with no CRC.
        /// </summary>
        public byte[] lpuart_code_cmd(byte[] data, int len, int type, string name)
        {
            int idx = 0;
            int len2 = 0;
            UInt16 crc = 0;
            UInt16 crc_init = 10;
            byte[] cmd = new byte[1000];


            /* title */
            cmd[0] = (byte)'F';
            cmd[1] = (byte)'E';
            cmd[2] = (byte)'L';
            cmd[3] = (byte)'P';

            /* reserved */
            cmd[4] = 0;

            /* type */
            cmd[5] = (byte)type;
            /* tag */
            cmd[6] = 0;

            idx = 7;

            /* data */
            byte[] title_data = System.Text.Encoding.ASCII.GetBytes(name);

            len2 = title_data.Length;

            int ii;

            byte[] cmd_data;

            switch (type)
            {
                /* no data: title only */
                case 0x00:
                    break;

                /* string data: title + type + len + string + CRC */
                case 0x01:
                case 0x06:
                case 0x08:
                    // The length field is one byte, so a name longer than 255 bytes is recorded
                    // modulo 256, while all its bytes are still copied.
                    cmd[6] = (byte)len2;

                    for (ii = 0; ii < len2; ii++)
                    {
                        cmd[idx + ii] = title_data[ii];

                    }

                    idx += len2;

                    // Covers bytes 0 to idx-1, length byte included. Example: name "ab" gives F E
                    // L P 0 1 2 'a' 'b' followed by two CRC bytes, 11 bytes in all.
                    crc = crc16_compute(cmd, idx, crc_init);

                    /* 低位在前，高位在后 */
                    cmd[idx] = (byte)(crc & 0x00FF);
                    cmd[idx + 1] = (byte)(crc >> 8);

                    idx += 2;
                    break;

                /* no data: title + type + CRC */
                case 0x02:
                case 0x05:
                case 0x07:
                    crc = crc16_compute(cmd, idx, crc_init);

                    /* 低位在前，高位在后 */
                    cmd[idx] = (byte)(crc & 0x00FF);
                    cmd[idx + 1] = (byte)(crc >> 8);

                    idx += 2;
                    break;
                /* data is stm32 code: title + type + bin + CRC */
                case 0x03:
                    cmd[6] = (byte)len;

                    for (ii = 0; ii < len; ii++)
                    {
                        cmd[idx + ii] = data[ii];
                    }

                    idx += len;

                    crc = crc16_compute(cmd, idx, crc_init);

                    /* 低位在前，高位在后 */
                    cmd[idx] = (byte)(crc & 0x00FF);
                    cmd[idx + 1] = (byte)(crc >> 8);

                    idx += 2;
                    break;
                /* no data: title + type + CRC */
                case 0x04:
                    crc = crc16_compute(cmd, idx, crc_init);

                    /* 低位在前，高位在后 */
                    cmd[idx] = (byte)(crc & 0x00FF);
                    cmd[idx + 1] = (byte)(crc >> 8);

                    idx += 2;
                    break;

                /* run cmd(no run) */
                case 0x1E:
                    crc = crc16_compute(cmd, idx, crc_init);

                    /* 低位在前，高位在后 */
                    cmd[idx] = (byte)(crc & 0x00FF);
                    cmd[idx + 1] = (byte)(crc >> 8);

                    cmd[idx + 2] = 0x0A;
                    cmd[idx + 3] = 0x0C;

                    idx += 4;
                    break;

                /* run cmd(aline, no reset) */
                case 0x1F:
                    // Header, payload and the 4 trailing bytes must fit the 1000-byte buffer, so a
                    // len above 989 throws IndexOutOfRangeException.
                    cmd[6] = (byte)len;

                    for (ii = 0; ii < len; ii++)
                    {
                        cmd[idx + ii] = data[ii];
                    }

                    idx += len;

                    crc = crc16_compute(cmd, idx, crc_init);

                    /* 低位在前，高位在后 */
                    cmd[idx] = (byte)(crc & 0x00FF);
                    cmd[idx + 1] = (byte)(crc >> 8);

                    cmd[idx + 2] = 0x0A;
                    cmd[idx + 3] = 0x0C;

                    idx += 4;

                    break;

                /* data is c code: title + type + bin + CRC */
                case 0x24:
                    cmd[6] = (byte)len;

                    for (ii = 0; ii < len; ii++)
                    {
                        cmd[idx + ii] = data[ii];
                    }

                    idx += len;

                    crc = crc16_compute(cmd, idx, crc_init);

                    /* 低位在前，高位在后 */
                    cmd[idx] = (byte)(crc & 0x00FF);
                    cmd[idx + 1] = (byte)(crc >> 8);

                    cmd[idx + 2] = 0x0A;
                    cmd[idx + 3] = 0x0C;

                    idx += 4;
                    break;
            }

            cmd_data = new byte[idx];

            for (ii = 0; ii < idx; ii++)
            {
                cmd_data[ii] = cmd[ii];
            }

            return cmd_data;
        }

        /// <summary>
        /// Types 0x1E, 0x20, 0x23 and 0x34 give 9 bytes: the header with length 0, then the CRC.
        /// Unlike type 0x1E in the overload above, no 0x0A 0x0C trailer is added. Any other type
        /// returns 7 bytes with no CRC.
        /// </summary>
        public byte[] lpuart_code_cmd(int type)
        {
            int idx = 0;
            UInt16 crc = 0;
            UInt16 crc_init = 10;
            byte[] cmd = new byte[1000];


            /* title */
            cmd[0] = (byte)'F';
            cmd[1] = (byte)'E';
            cmd[2] = (byte)'L';
            cmd[3] = (byte)'P';

            /* reserved */
            cmd[4] = 0;

            /* type */
            cmd[5] = (byte)type;
            /* tag */
            cmd[6] = 0;

            idx = 7;

            switch (type)
            {
                /* no data: title + type + tag + CRC */
                case 0x1E: /* run */
                case 0x20: /* reset */
                case 0x23: /* delete */
                case 0x34: /* burn_c */
                    crc = crc16_compute(cmd, idx, crc_init);

                    /* 低位在前，高位在后 */
                    cmd[idx] = (byte)(crc & 0x00FF);
                    cmd[idx + 1] = (byte)(crc >> 8);

                    idx += 2;
                    break;
            }

            byte[] cmd_data = new byte[idx];

            for (int ii = 0; ii < idx; ii++)
            {
                cmd_data[ii] = cmd[ii];
            }

            return cmd_data;
        }
        /// <summary>
        /// Returns {level, text} for a type 0x80 frame and null for any other type. Byte 6 counts
        /// the level byte plus the text. Byte 7 is an ASCII digit, so '3' gives level 3. The text
        /// length comes from data[6], not from len.
        /// </summary>
        public string[] lpuart_log(byte[] data, int len)
        {

            string[] m_log = new string[2];

            if (data[5] == 0x80)
            {
                int level = data[7] - 0x0030;

                // A length byte of 0 makes str_len -1, and the allocation throws
                // OverflowException.
                int str_len = data[6] - 1;
                byte[] str_data = new byte[str_len];

                int ii;
                for (ii = 0; ii < str_len; ii++)
                {
                    str_data[ii] = data[8 + ii];
                }

                m_log[0] = level.ToString();
                m_log[1] = System.Text.Encoding.Default.GetString(str_data);

                return m_log;
            }
            else
            {
                return null;
            }

        }

        /// <summary>
        /// Frames every type the same way: the header, len in byte 6, the first len bytes of data,
        /// then the CRC, with no trailer. Example: type 5 with data {1, 2} gives 11 bytes.
        /// </summary>
        public byte[] lpuart_code_cmd(int type, byte[] data, int len)
        {

            int idx = 0;
            UInt16 crc = 0;
            UInt16 crc_init = 10;
            byte[] cmd = new byte[1000];


            /* title */
            cmd[0] = (byte)'F';
            cmd[1] = (byte)'E';
            cmd[2] = (byte)'L';
            cmd[3] = (byte)'P';

            /* reserved */
            cmd[4] = 0;

            /* type */
            cmd[5] = (byte)type;

            /* tag */
            cmd[6] = 0;

            idx = 7;

            /* len */
            cmd[6] = (byte)len;

            int ii;
            for (ii = 0; ii < len; ii++)
            {
                cmd[idx + ii] = data[ii];
            }

            idx += len;

            crc = crc16_compute(cmd, idx, crc_init);

            /* 先低位，后高位 */
            cmd[idx] = (byte)(crc & 0x00FF);
            cmd[idx + 1] = (byte)(crc >> 8);

            idx += 2;

            byte[] cmd_data = new byte[idx];

            for (ii = 0; ii < idx; ii++)
            {
                cmd_data[ii] = cmd[ii];
            }

            return cmd_data;
        }
    }
}
