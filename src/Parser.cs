using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.IO.Ports;
using System.Text;
using System.Windows.Forms;

namespace stm32gpu
{
	/// <summary>
	/// Runs a widget's event code in the Simulation. Event code is the module's own command
	/// language, one command a line, in the two forms gpu_run's command line takes: "form NAME"
	/// and "OBJ.ATTR=VALUE". Errors use gpu_run's str_cmd_err_code numbers.
	/// </summary>
	public class Parser
	{
		/// <summary>
		/// Applies each line to akey in turn and stops at the first that fails, showing its error and
		/// returning its number; 0 when every line applied. With send, each applied line also goes to
		/// the module on com as frame 127 (text then a NUL); without a module the code still runs.
		/// </summary>
		public int CheckCode(arr_key akey, ArrayList pic_path, string code, string com, string rate, int appWidth, int appHeight, bool send)
		{
			SerialPort port = null;
			if (send)
			{
				try
				{
					port = new SerialPort(com, int.Parse(rate));
					port.Open();
				}
				catch (Exception)
				{
					port = null;
				}
			}
			try
			{
				foreach (string line in code.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries))
				{
					string cmd = line.Trim();
					if (cmd.Equals("")) continue;
					int err = run_line(akey, pic_path, cmd, appWidth, appHeight);
					if (err != 0)
					{
						MessageBox.Show(cmd + "\nError: " + gpu_run.str_cmd_err_code[err] + "!", "Event code");
						return err;
					}
					if (port != null)
					{
						byte[] text = Encoding.Default.GetBytes(cmd + "\0");
						byte[] frame = new lplib().lpuart_code_cmd(127, text, text.Length);
						port.Write(frame, 0, frame.Length);
					}
				}
				return 0;
			}
			finally
			{
				if (port != null) port.Close();
			}
		}

		int run_line(arr_key akey, ArrayList pic_path, string cmd, int appWidth, int appHeight)
		{
			if (cmd.StartsWith("form "))
			{
				akey.set_fa(cmd.Substring(5).Trim());
				return 0;
			}
			int dot = cmd.IndexOf('.');
			if (dot < 1) return 1;
			int eq = cmd.IndexOf('=', dot);
			if (eq < 0) return 3;
			string obj = cmd.Substring(0, dot);
			string attr = cmd.Substring(dot + 1, eq - dot - 1);
			string value = cmd.Substring(eq + 1);
			arr_key.gpu_obj_t o = akey.Get_Object(obj);
			if (o.name == null) return 6;
			switch (attr)
			{
				case "pic":
					if (o.btype == arr_key.BGType_Color) return 11;
					string path = null;
					foreach (string p in pic_path)
						if (Path.GetFileNameWithoutExtension(p).Equals(value)) path = p;
					if (path == null) return 4;
					using (Bitmap img = new Bitmap(path))
					{
						// A full-panel picture (btype 3) must match the panel, any other the widget.
						if (o.btype == arr_key.BGType_PtPicture ? (img.Width != appWidth || img.Height != appHeight) : (img.Width != o.w || img.Height != o.h))
							return 8;
					}
					value = path;
					break;
				case "bcolor":
				case "fcolor":
					if (attr.Equals("bcolor") && o.btype == arr_key.BGType_ExtPicture) return 11;
					if (value.Equals("") || !new lplib().check_color_str(value)) return 2;
					if (attr.Equals("fcolor")) attr = "str_color";
					if (value.StartsWith("#"))
						value = value.Length > 7 ? value.Substring(0, 7) : value.Insert(1, new string('0', 7 - value.Length));
					else
					{
						// An RGB565 word: F800 is R=248, G=0, B=0, stored as #F80000.
						int val = Convert.ToInt32(value, 16);
						value = ColorTranslator.ToHtml(Color.FromArgb((val >> 11) << 3, (val & 2016) >> 3, (val & 31) << 3));
					}
					break;
				case "btype":
					attr = "type";
					int t = Array.IndexOf(new string[] { "bcolor", "pic", "null", "ppic" }, value);
					if (t < 0) return 5;
					value = t.ToString();
					break;
				case "x":
				case "y":
				case "w":
				case "h":
					if (value.Equals("") || !ScriptEditor.isnum(value)) return 12;
					// A widget drawn from its own picture keeps the picture's size.
					if (o.btype == arr_key.BGType_ExtPicture && ((attr.Equals("w") && o.w != int.Parse(value)) || (attr.Equals("h") && o.h != int.Parse(value)))) return 8;
					break;
				case "str":
					if (o.obj_type >= arr_key.objType_PGBar && (value.Equals("") || !ScriptEditor.isnum(value))) return 12;
					break;
				case "align":
					int a = Array.IndexOf(gpu_run.str_attr_align, value);
					if (a < 0) return 10;
					value = a.ToString();
					break;
			}
			if (!akey.find_obj_attr(attr)) return 7;
			akey.set_obj(obj, attr, value);
			return 0;
		}
	}
}
