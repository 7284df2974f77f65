/*
 * Holds a display project in memory, made of pages, their widgets and bitmap fonts, and turns it
 * into bitmaps and mouse-driven edits. arr_key_init reads a line-based project file into the
 * gpu_obj and gpu_font lists. The add_* and set/get methods edit that same list, and each edit
 * copies a struct entry out, changes it and stores it back. clear_draw paints the current page's
 * background and then each of its widgets with a painter chosen by type, and show_font_str and
 * Draw_Char rasterise text from the loaded font data. Mouse handling shares the father field
 * (current page), gpu_obj_now (selection), mx/my (drag anchor) and down: check_num or
 * check_num_sel_move hit-tests scaled coordinates, obj_move applies drag deltas, and obj_move_up
 * ends the drag.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Windows.Forms;
using System.Drawing;

namespace stm32gpu
{
	/// <summary>
	/// Holds every page ("UI" objects) and widget of a project in one flat list, plus the loaded
	/// bitmap fonts. Widgets belong to a page through their father field, which must equal the
	/// page's name. Selection state is kept as gpu_obj_now, a 1-based index into gpu_obj where
	/// 0 means nothing is selected.
	/// </summary>
	public class arr_key
	{
		/// <summary>
		/// One loaded font: name is matched against a widget's str_font, type is compared with the
		/// create_font type constants in show_font_str, and data holds the bytes that follow the
		/// file header, starting with a 224-entry width table.
		/// </summary>
		public struct gpu_font_t
		{
			public string name;
			public int type;
			public int height;
			public byte[] data;
		}
		/// <summary>
		/// One page or widget. Entries are stored by value in a List, so any change must be written
		/// back through the list indexer, as gpu_obj_set and obj_move do.
		/// </summary>
		public struct gpu_obj_t
		{
			public int obj_type;
			public int x;
			public int y;
			public int w;
			public int h;
			/// <summary>
			/// First background: btype picks a BGType_* drawing mode, and bcolor or pic is used
			/// according to that mode.
			/// </summary>
			public int btype;
			public Color bcolor;
			public string pic;

			/// <summary>
			/// Second background set, used by get_obj_pressed_bmp for the pressed look, as the fill
			/// of a progress bar, as the thumb of a slider and, when btype1 is a colour, as the
			/// needle colour of a gauge.
			/// </summary>
			public int btype1;
			public Color bcolor1;
			public string pic1;

			/// <summary>
			/// Name of the owning page. add_ui sets a page's father to its own name, so
			/// Count_ui_Name can find pages through this field.
			/// </summary>
			public string father;
			public string name;
			/// <summary>
			/// Text for labels, buttons and text boxes. For bars, sliders and gauges it is parsed
			/// with int.Parse as the current value, or as the angle in degrees for a gauge.
			/// </summary>
			public string str;
			public Color str_color;
			/// <summary>
			/// For text widgets, the name of the font to draw with. Bars and sliders read "0" as
			/// horizontal and "1" as vertical, and a gauge parses it as the needle pen width.
			/// </summary>
			public string str_font;
			/// <summary>
			/// Text placement 0 to 8 in show_font_str. Bar and slider painters instead use it as
			/// the lower end of the value range.
			/// </summary>
			public int align;
			public string upe;
			public string downe;
			/// <summary>
			/// Upper end of the value range for bars and sliders, and the needle length in pixels
			/// for gauges.
			/// </summary>
			public int bar_max;
			/// <summary>
			/// Thumb length in pixels along the slider track.
			/// </summary>
			public int slide_width;
		}
		/// <summary>
		/// Every attribute key the project format knows. find_obj_attr checks names against this
		/// list only, so gpu_obj_set and gpu_obj_get can still ignore a listed key.
		/// </summary>
		public string[] obj_attr = new string[] {
		"father","name","x","y","w","h","obj","type","bcolor","pic",
		"type1","bcolor1" ,"pic1","event","str","str_font",
		"str_color","align","bar_max","slide_width"};
		List<gpu_obj_t> gpu_obj = new List<gpu_obj_t>();
		List<gpu_font_t> gpu_font = new List<gpu_font_t>();

		/// <summary>
		/// Values stored in gpu_obj_t.obj_type. objType_UI marks a page, and the lookups below
		/// separate pages from widgets with it.
		/// </summary>
		public const byte objType_UI = 1;
		public const byte objType_Button = 2;
		public const byte objType_TextBox = 3;
		public const byte objType_Label = 4;
		public const byte objType_PGBar = 5;
		public const byte objType_SlideBar = 6;
		public const byte objType_Gauge = 7;

		/// <summary>
		/// String forms of the object types, as written after the "obj" key in project records.
		/// </summary>
		public const string recordobjType_UI = "1";
		public const string recordobjType_Button = "2";
		public const string recordobjType_TextBox = "3";
		public const string recordobjType_Label = "4";
		public const string recordobjType_PGBar = "5";
		public const string recordobjType_SlideBar = "6";
		public const string recordobjType_Gauge = "7";
		public const string recordobjType_Wave = "8";

		/// <summary>
		/// Record-type lines in the project file. arr_key_init acts on FontLib and on UI through
		/// Gauge. Any other line, including these other values, is skipped one line at a time.
		/// </summary>
		public const string recordType_Version = "1";
		public const string recordType_LCDType = "2";
		public const string recordType_BaudRate = "3";
		public const string recordType_FontLib = "99";
		public const string recordType_Picture = "100";
		public const string recordType_UI = "101";
		public const string recordType_Button = "102";
		public const string recordType_TextBox = "103";
		public const string recordType_Label = "104";
		public const string recordType_PGBar = "105";
		public const string recordType_SlideBar = "106";
		public const string recordType_Gauge = "107";
		public const string recordType_Wave = "108";

		public byte BRate_Set=0;

		/// <summary>
		/// Baud-rate codes, each a single value in the upper four bits of a byte.
		/// </summary>
		public const byte BRate24 = 0x00;
		public const byte BRate48 = 0x10;
		public const byte BRate96 = 0x20;
		public const byte BRate192 = 0x30;
		public const byte BRate384 = 0x40;
		public const byte BRate576 = 0x50;
		public const byte BRate1152 = 0x60;

		/// <summary>
		/// Background modes. The painters handle Color, ExtPicture (a file scaled into the widget's
		/// box) and PtPicture (the same rectangle cut from a picture the size of the page).
		/// BGType_BG has no drawing branch, so such a widget gets no background fill.
		/// </summary>
		public const byte BGType_Color = 0;
		public const byte BGType_ExtPicture = 1;
		public const byte BGType_BG = 2;
		public const byte BGType_PtPicture = 3;

		public const string recordBGType_Color = "0";
		public const string recordBGType_ExtPicture = "1";
		public const string recordBGType_BG = "2";
		public const string recordBGType_PtPicture = "3";

		/// <summary>
		/// Last pointer position of a drag, in zoomed coordinates. Both at 0 means no anchor yet,
		/// so the next obj_move call only records a position and moves nothing.
		/// </summary>
		int mx = 0;
		int my = 0;
		int gpu_obj_now = 0;
		int gpu_obj_Selected = 0;
		/// <summary>
		/// When true, the painters outline each widget and print its name over it.
		/// </summary>
		bool obj_info = true;

		int LastX;
		int LastY;
		/// <summary>
		/// Set by check_num when a press lands on a widget, cleared by obj_move_up, and reported by
		/// check_move.
		/// </summary>
		bool down = false;
		/// <summary>
		/// Name of the page being edited and drawn. Many lookups here use this field instead of
		/// taking a page name as a parameter.
		/// </summary>
		string father = "main";

		/// <summary>
		/// Factor applied to incoming mouse coordinates before hit tests and moves, so pointer
		/// positions map to display pixels. Example: zoom 2 turns a click at (30,40) into (60,80).
		/// </summary>
		public float lcs_zoom=1;
		public void set_lcs_zoom(float zoom)
		{
			lcs_zoom = zoom;
		}
		/// <summary>
		/// Reads the project file at fname one line at a time, branching on record-type lines, and
		/// appends to the lists without clearing them first. The return value therefore counts
		/// objects already present plus those loaded. The file is opened with a plain StreamReader,
		/// so a missing file throws before anything is read.
		/// </summary>
		public int arr_key_init(string fname)
		{
			StreamReader str = new StreamReader(fname);
			string ve;
			while ((ve = str.ReadLine()) != null)
			{
				switch (ve)
				{
					case recordType_FontLib:
						{
							string lib_record;
							string[] lib_sp;
							// A font record is followed by one line that starts with the font file
							// path, with ';' separating further fields. Only the path is used, and
							// it also becomes the font's name.
							lib_record = str.ReadLine();
							lib_sp = lib_record.Split(';');
							// A missing font file is passed over silently. Widgets that name it
							// then draw without text, because get_obj_bmp finds no matching font.
							if (System.IO.File.Exists(lib_sp[0]))
							{
								FileStream fs = new FileStream(lib_sp[0], FileMode.Open);
								BinaryReader bin = new BinaryReader(fs);

								byte[] lib_data = new byte[fs.Length];
								bin.Read(lib_data, 0, (int)fs.Length);
								bin.Close();
								fs.Close();

								int lib_store_all = 0;
								int font_height = 0;
								int font_store_type = 0;
								int compress_method = 0;
								int cnt = 0;
								// Fonts are accepted only when the file starts with this four-byte
								// signature. Any other file is read and then dropped.
								if ((lib_data[0] == 0xFE) && (lib_data[1] == 0xFC) && (lib_data[2] == 0x4C) && (lib_data[3] == 0x50))
								{
									// Header length in bytes, little-endian in bytes 4 and 5. The
									// header entries start at offset 6, so glyph data begins at 6
									// + lib_store_all. Example: bytes 0x20 0x00 give 32, so glyph
									// data starts at offset 38.
									lib_store_all = lib_data[4] | (lib_data[5] << 8);
									// Header entries: tags 0x10, 0x13 and 0x14 are three bytes
									// (tag, skipped byte, value). Tags 0x11 and 0x12 carry a
									// length byte and are skipped whole. An unknown tag is skipped
									// as one byte, so cnt advances in every case.
									for (cnt = 0; cnt < lib_store_all;)
									{
										switch (lib_data[6 + cnt])
										{
											case 0x10:
												{
													cnt++;
													cnt++;
													font_height = lib_data[6 + cnt];
													cnt++;
												}
												break;
											case 0x11:
												{
													cnt++;
													cnt += lib_data[6 + cnt];
													cnt++;
												}
												break;
											case 0x12:
												{
													cnt++;
													cnt += lib_data[6 + cnt];
													cnt++;
												}
												break;
											case 0x13:
												{
													cnt++;
													cnt++;
													font_store_type = lib_data[6 + cnt];
													cnt++;
												}
												break;
											case 0x14:
												{
													cnt++;
													cnt++;
													compress_method = lib_data[6 + cnt];
													cnt++;
												}
												break;
											default:
												cnt++;
												break;
										}
									}
									// The font keeps the height and store type taken from the
									// header. compress_method is read but not stored.
									gpu_font_t ft = new gpu_font_t();
									ft.data = new byte[lib_data.Length - lib_store_all + 6];
									ft.name = lib_sp[0];
									ft.height = font_height;
									ft.type = font_store_type;

									// Copies everything after the header into the start of
									// ft.data, so offset 0 of the stored data is the first entry
									// of the width table that show_font_str reads.
									for (int i = lib_store_all + 6; i < lib_data.Length; i++)
									{
										ft.data[i - (lib_store_all + 6)] = lib_data[i];
									}
									gpu_font.Add(ft);
								}
							}
						}
						break;
					// Page record: each following line is "key,value" up to a blank line or the
					// end of the file. The Button through Gauge records below are parsed the same
					// way and differ only in their case label.
					case recordType_UI:
						{
							gpu_obj_t temp = new gpu_obj_t();
							while ((ve = str.ReadLine()) != null)
							{
								if (!ve.Equals(""))
								{
									// Only the text between the first and second comma is kept as
									// the value. A non-empty line with no comma makes arr_sp[1]
									// throw and ends the load.
									string[] arr_sp = ve.Split(',');
									string arr_sp1 = arr_sp[1];
									switch (arr_sp[0])
									{
										case "upe":
										case "downe":
											{
												// Event texts are stored on one line with a
												// placeholder for each line break, which is turned
												// back into CR LF here.
												arr_sp1 = arr_sp1.Replace("{[next-line]}", "\x0d\x0a");
											}
											break;
									}
									switch (arr_sp[0])
									{
										case "father": temp.father = arr_sp1; break;
										case "name": temp.name = arr_sp1; break;
										case "x": temp.x = int.Parse(arr_sp1); break;
										case "y": temp.y = int.Parse(arr_sp1); break;
										case "w": temp.w = int.Parse(arr_sp1); break;
										case "h": temp.h = int.Parse(arr_sp1); break;
										case "obj": temp.obj_type = int.Parse(arr_sp1); break;
										case "type": temp.btype = int.Parse(arr_sp1); break;
										case "pic": temp.pic = arr_sp1; break;
										// Colours are read with ColorTranslator.FromHtml, which
										// accepts "#RRGGBB" as well as named colours. gpu_obj_get
										// writes them back in the "#RRGGBB" form.
										case "bcolor": temp.bcolor = ColorTranslator.FromHtml(arr_sp1); break;
										case "type1": temp.btype1 = int.Parse(arr_sp1); break;
										case "pic1": temp.pic1 = arr_sp1; break;
										case "bcolor1": temp.bcolor1 = ColorTranslator.FromHtml(arr_sp1); break;
										case "str": temp.str = arr_sp1; break;
										case "str_font": temp.str_font = arr_sp1; break;
										case "str_color": temp.str_color = ColorTranslator.FromHtml(arr_sp1); break;
										case "upe": temp.upe = arr_sp1; break;
										case "downe": temp.downe = arr_sp1; break;
										case "align": temp.align = int.Parse(arr_sp1); break;
										case "bar_max": temp.bar_max = int.Parse(arr_sp1); break;
										case "slide_width": temp.slide_width = int.Parse(arr_sp1); break;
										default: break;
									}
								}
								else break;
							}
							// The object is added even when no keys matched, so a record with an
							// empty body still adds a default entry whose name and father are
							// null.
							gpu_obj.Add(temp);
							break;
						}
					case recordType_Button:
						{
							gpu_obj_t temp = new gpu_obj_t();
							while ((ve = str.ReadLine()) != null)
							{
								if (!ve.Equals(""))
								{
									string[] arr_sp = ve.Split(',');
									string arr_sp1 = arr_sp[1];
									switch (arr_sp[0])
									{
										case "upe":
										case "downe":
											{
												arr_sp1 = arr_sp1.Replace("{[next-line]}", "\x0d\x0a");
											}
											break;
									}
									switch (arr_sp[0])
									{
										case "father": temp.father = arr_sp1; break;
										case "name": temp.name = arr_sp1; break;
										case "x": temp.x = int.Parse(arr_sp1); break;
										case "y": temp.y = int.Parse(arr_sp1); break;
										case "w": temp.w = int.Parse(arr_sp1); break;
										case "h": temp.h = int.Parse(arr_sp1); break;
										case "obj": temp.obj_type = int.Parse(arr_sp1); break;
										case "type": temp.btype = int.Parse(arr_sp1); break;
										case "pic": temp.pic = arr_sp1; break;
										case "bcolor": temp.bcolor = ColorTranslator.FromHtml(arr_sp1); break;
										case "type1": temp.btype1 = int.Parse(arr_sp1); break;
										case "pic1": temp.pic1 = arr_sp1; break;
										case "bcolor1": temp.bcolor1 = ColorTranslator.FromHtml(arr_sp1); break;
										case "str": temp.str = arr_sp1; break;
										case "str_font": temp.str_font = arr_sp1; break;
										case "str_color": temp.str_color = ColorTranslator.FromHtml(arr_sp1); break;
										case "upe": temp.upe = arr_sp1; break;
										case "downe": temp.downe = arr_sp1; break;
										case "align": temp.align = int.Parse(arr_sp1); break;
										case "bar_max": temp.bar_max = int.Parse(arr_sp1); break;
										case "slide_width": temp.slide_width = int.Parse(arr_sp1); break;
										default: break;
									}
								}
								else break;
							}
							gpu_obj.Add(temp);
							break;
						}
					case recordType_TextBox:
						{
							gpu_obj_t temp = new gpu_obj_t();
							while ((ve = str.ReadLine()) != null)
							{
								if (!ve.Equals(""))
								{
									string[] arr_sp = ve.Split(',');
									string arr_sp1 = arr_sp[1];
									switch (arr_sp[0])
									{
										case "upe":
										case "downe":
											{
												arr_sp1 = arr_sp1.Replace("{[next-line]}", "\x0d\x0a");
											}
											break;
									}
									switch (arr_sp[0])
									{
										case "father": temp.father = arr_sp1; break;
										case "name": temp.name = arr_sp1; break;
										case "x": temp.x = int.Parse(arr_sp1); break;
										case "y": temp.y = int.Parse(arr_sp1); break;
										case "w": temp.w = int.Parse(arr_sp1); break;
										case "h": temp.h = int.Parse(arr_sp1); break;
										case "obj": temp.obj_type = int.Parse(arr_sp1); break;
										case "type": temp.btype = int.Parse(arr_sp1); break;
										case "pic": temp.pic = arr_sp1; break;
										case "bcolor": temp.bcolor = ColorTranslator.FromHtml(arr_sp1); break;
										case "type1": temp.btype1 = int.Parse(arr_sp1); break;
										case "pic1": temp.pic1 = arr_sp1; break;
										case "bcolor1": temp.bcolor1 = ColorTranslator.FromHtml(arr_sp1); break;
										case "str": temp.str = arr_sp1; break;
										case "str_font": temp.str_font = arr_sp1; break;
										case "str_color": temp.str_color = ColorTranslator.FromHtml(arr_sp1); break;
										case "upe": temp.upe = arr_sp1; break;
										case "downe": temp.downe = arr_sp1; break;
										case "align": temp.align = int.Parse(arr_sp1); break;
										case "bar_max": temp.bar_max = int.Parse(arr_sp1); break;
										case "slide_width": temp.slide_width = int.Parse(arr_sp1); break;
										default: break;
									}
								}
								else break;
							}
							gpu_obj.Add(temp);
							break;
						}
					case recordType_Label:
						{
							gpu_obj_t temp = new gpu_obj_t();
							while ((ve = str.ReadLine()) != null)
							{
								if (!ve.Equals(""))
								{
									string[] arr_sp = ve.Split(',');
									string arr_sp1 = arr_sp[1];
									switch (arr_sp[0])
									{
										case "upe":
										case "downe":
											{
												arr_sp1 = arr_sp1.Replace("{[next-line]}", "\x0d\x0a");
											}
											break;
									}
									switch (arr_sp[0])
									{
										case "father": temp.father = arr_sp1; break;
										case "name": temp.name = arr_sp1; break;
										case "x": temp.x = int.Parse(arr_sp1); break;
										case "y": temp.y = int.Parse(arr_sp1); break;
										case "w": temp.w = int.Parse(arr_sp1); break;
										case "h": temp.h = int.Parse(arr_sp1); break;
										case "obj": temp.obj_type = int.Parse(arr_sp1); break;
										case "type": temp.btype = int.Parse(arr_sp1); break;
										case "pic": temp.pic = arr_sp1; break;
										case "bcolor": temp.bcolor = ColorTranslator.FromHtml(arr_sp1); break;
										case "type1": temp.btype1 = int.Parse(arr_sp1); break;
										case "pic1": temp.pic1 = arr_sp1; break;
										case "bcolor1": temp.bcolor1 = ColorTranslator.FromHtml(arr_sp1); break;
										case "str": temp.str = arr_sp1; break;
										case "str_font": temp.str_font = arr_sp1; break;
										case "str_color": temp.str_color = ColorTranslator.FromHtml(arr_sp1); break;
										case "upe": temp.upe = arr_sp1; break;
										case "downe": temp.downe = arr_sp1; break;
										case "align": temp.align = int.Parse(arr_sp1); break;
										case "bar_max": temp.bar_max = int.Parse(arr_sp1); break;
										case "slide_width": temp.slide_width = int.Parse(arr_sp1); break;
										default: break;
									}
								}
								else break;
							}
							gpu_obj.Add(temp);
							break;
						}
					case recordType_PGBar:
						{
							gpu_obj_t temp = new gpu_obj_t();
							while ((ve = str.ReadLine()) != null)
							{
								if (!ve.Equals(""))
								{
									string[] arr_sp = ve.Split(',');
									string arr_sp1 = arr_sp[1];
									switch (arr_sp[0])
									{
										case "upe":
										case "downe":
											{
												arr_sp1 = arr_sp1.Replace("{[next-line]}", "\x0d\x0a");
											}
											break;
									}
									switch (arr_sp[0])
									{
										case "father": temp.father = arr_sp1; break;
										case "name": temp.name = arr_sp1; break;
										case "x": temp.x = int.Parse(arr_sp1); break;
										case "y": temp.y = int.Parse(arr_sp1); break;
										case "w": temp.w = int.Parse(arr_sp1); break;
										case "h": temp.h = int.Parse(arr_sp1); break;
										case "obj": temp.obj_type = int.Parse(arr_sp1); break;
										case "type": temp.btype = int.Parse(arr_sp1); break;
										case "pic": temp.pic = arr_sp1; break;
										case "bcolor": temp.bcolor = ColorTranslator.FromHtml(arr_sp1); break;
										case "type1": temp.btype1 = int.Parse(arr_sp1); break;
										case "pic1": temp.pic1 = arr_sp1; break;
										case "bcolor1": temp.bcolor1 = ColorTranslator.FromHtml(arr_sp1); break;
										case "str": temp.str = arr_sp1; break;
										case "str_font": temp.str_font = arr_sp1; break;
										case "str_color": temp.str_color = ColorTranslator.FromHtml(arr_sp1); break;
										case "upe": temp.upe = arr_sp1; break;
										case "downe": temp.downe = arr_sp1; break;
										case "align": temp.align = int.Parse(arr_sp1); break;
										case "bar_max": temp.bar_max = int.Parse(arr_sp1); break;
										case "slide_width": temp.slide_width = int.Parse(arr_sp1); break;
										default: break;
									}
								}
								else break;
							}
							gpu_obj.Add(temp);
							break;
						}
					case recordType_SlideBar:
						{
							gpu_obj_t temp = new gpu_obj_t();
							while ((ve = str.ReadLine()) != null)
							{
								if (!ve.Equals(""))
								{
									string[] arr_sp = ve.Split(',');
									string arr_sp1 = arr_sp[1];
									switch (arr_sp[0])
									{
										case "upe":
										case "downe":
											{
												arr_sp1 = arr_sp1.Replace("{[next-line]}", "\x0d\x0a");
											}
											break;
									}
									switch (arr_sp[0])
									{
										case "father": temp.father = arr_sp1; break;
										case "name": temp.name = arr_sp1; break;
										case "x": temp.x = int.Parse(arr_sp1); break;
										case "y": temp.y = int.Parse(arr_sp1); break;
										case "w": temp.w = int.Parse(arr_sp1); break;
										case "h": temp.h = int.Parse(arr_sp1); break;
										case "obj": temp.obj_type = int.Parse(arr_sp1); break;
										case "type": temp.btype = int.Parse(arr_sp1); break;
										case "pic": temp.pic = arr_sp1; break;
										case "bcolor": temp.bcolor = ColorTranslator.FromHtml(arr_sp1); break;
										case "type1": temp.btype1 = int.Parse(arr_sp1); break;
										case "pic1": temp.pic1 = arr_sp1; break;
										case "bcolor1": temp.bcolor1 = ColorTranslator.FromHtml(arr_sp1); break;
										case "str": temp.str = arr_sp1; break;
										case "str_font": temp.str_font = arr_sp1; break;
										case "str_color": temp.str_color = ColorTranslator.FromHtml(arr_sp1); break;
										case "upe": temp.upe = arr_sp1; break;
										case "downe": temp.downe = arr_sp1; break;
										case "align": temp.align = int.Parse(arr_sp1); break;
										case "bar_max": temp.bar_max = int.Parse(arr_sp1); break;
										case "slide_width": temp.slide_width = int.Parse(arr_sp1); break;
										default: break;
									}
								}
								else break;
							}
							gpu_obj.Add(temp);
							break;
						}
					case recordType_Gauge:
						{
							gpu_obj_t temp = new gpu_obj_t();
							while ((ve = str.ReadLine()) != null)
							{
								if (!ve.Equals(""))
								{
									string[] arr_sp = ve.Split(',');
									string arr_sp1 = arr_sp[1];
									switch (arr_sp[0])
									{
										case "upe":
										case "downe":
											{
												arr_sp1 = arr_sp1.Replace("{[next-line]}", "\x0d\x0a");
											}
											break;
									}
									switch (arr_sp[0])
									{
										case "father": temp.father = arr_sp1; break;
										case "name": temp.name = arr_sp1; break;
										case "x": temp.x = int.Parse(arr_sp1); break;
										case "y": temp.y = int.Parse(arr_sp1); break;
										case "w": temp.w = int.Parse(arr_sp1); break;
										case "h": temp.h = int.Parse(arr_sp1); break;
										case "obj": temp.obj_type = int.Parse(arr_sp1); break;
										case "type": temp.btype = int.Parse(arr_sp1); break;
										case "pic": temp.pic = arr_sp1; break;
										case "bcolor": temp.bcolor = ColorTranslator.FromHtml(arr_sp1); break;
										case "type1": temp.btype1 = int.Parse(arr_sp1); break;
										case "pic1": temp.pic1 = arr_sp1; break;
										case "bcolor1": temp.bcolor1 = ColorTranslator.FromHtml(arr_sp1); break;
										case "str": temp.str = arr_sp1; break;
										case "str_font": temp.str_font = arr_sp1; break;
										case "str_color": temp.str_color = ColorTranslator.FromHtml(arr_sp1); break;
										case "upe": temp.upe = arr_sp1; break;
										case "downe": temp.downe = arr_sp1; break;
										case "align": temp.align = int.Parse(arr_sp1); break;
										case "bar_max": temp.bar_max = int.Parse(arr_sp1); break;
										case "slide_width": temp.slide_width = int.Parse(arr_sp1); break;
										default: break;
									}
								}
								else break;
							}
							gpu_obj.Add(temp);
							break;
						}
				}
			}
			str.Close();
			// Number of objects in the list after the load, including those that were there
			// before.
			return gpu_obj.Count;
		}
		/// <summary>
		/// Adds a font from bytes already in memory. The data is copied element by element, so
		/// later changes to the caller's array do not reach the stored font.
		/// </summary>
		public void add_font(string name, int type, int height, byte[] data)
		{
			gpu_font_t ft = new gpu_font_t();
			ft.name = name;
			ft.type = type;
			ft.height = height;
			ft.data = new byte[data.Length];
			for (int i = 0; i < data.Length; i++)
			{
				ft.data[i] = data[i];
			}
			gpu_font.Add(ft);
		}
		/// <summary>
		/// Starts with "main" as the current page and an empty object list.
		/// </summary>
		public arr_key()
		{
			father = "main";
			mx = 0;
			my = 0;
			down = false;
			gpu_obj.Clear();
		}
		/// <summary>
		/// Empties the object list and resets the drag state. The current page becomes "" rather
		/// than "main", and loaded fonts and the selection index are left as they are.
		/// </summary>
		public void clear()
		{
			mx = 0;
			my = 0;
			father = "";
			down = false;
			gpu_obj.Clear();
		}
		public int get_num()
		{
			return gpu_obj.Count;
		}
		/// <summary>
		/// Finds a widget by page and name and returns a fresh attribute dictionary from
		/// get_obj_num, or null when none matches. Pages are skipped even if their names match.
		/// </summary>
		public Dictionary<string, string> get_obj(string father, string name)
		{
			for (int i = 0; i < gpu_obj.Count; i++)
			{
				gpu_obj_t o = gpu_obj[i];
				if (o.obj_type != objType_UI)
				{
					if (o.father.Equals(father))
					{
						if (o.name.Equals(name))
						{
							return get_obj_num(i);
						}
					}
				}
			}
			return null;
		}
		/// <summary>
		/// Finds a page by name and returns its attribute dictionary, or null when there is no such
		/// page.
		/// </summary>
		public Dictionary<string, string> get_obj(string father)
		{
			for (int i = 0; i < gpu_obj.Count; i++)
			{
				gpu_obj_t o = gpu_obj[i];
				if (o.obj_type == objType_UI)
				{
					if (o.name.Equals(father))
					{
						return get_obj_num(i);
					}
				}
			}
			return null;
		}
		/// <summary>
		/// List index of the first widget with this page and name, or -1. Pages are never returned.
		/// </summary>
		public int get_obj_index(string father,string name)
		{
			for (int i = 0; i < gpu_obj.Count; i++)
			{
				gpu_obj_t o = gpu_obj[i];
				if (o.obj_type != objType_UI)
				{
					if (o.father.Equals(father))
					{
						if (o.name.Equals(name))
						{
							return i;
						}
					}
				}
			}
			return -1;
		}
		/// <summary>
		/// Returns 0 when at least one matching widget was removed and 1 when none matched.
		/// </summary>
		public int remove_obj(string father, string name)
		{
			int i = 1;
			for (int j = 0; j < gpu_obj.Count; j++)
			{
				gpu_obj_t o = gpu_obj[j];

				if (o.obj_type != objType_UI)
				{
					if (o.father.Equals(father))
					{
						if (o.name.Equals(name))
						{
							gpu_obj.RemoveAt(j);
							i = 0;
						}
					}
				}
			}
			return i;
		}

		/// <summary>
		/// Removes the page with this name together with every widget whose father is that name.
		/// Each removal is followed by j-- so the element that slides into slot j is still checked.
		/// Returns 0 if nothing was removed, otherwise 1 or 2 depending on whether the page or a
		/// widget was the last item removed in list order.
		/// </summary>
		public int remove_obj(string father)
		{
			int i = 0;
			for (int j = 0; j < gpu_obj.Count; j++)
			{
				gpu_obj_t o = gpu_obj[j];

				if (o.obj_type == objType_UI)
				{
					if (o.name.Equals(father))
					{
						gpu_obj.RemoveAt(j);
						j--;
						i = 1;
					}
				}

				if (o.obj_type != objType_UI)
				{
					if (o.father.Equals(father))
					{
						gpu_obj.RemoveAt(j);
						j--;
						i = 2;
					}
				}
			}
			return i;
		}

		//return the objects number in the specified UI
		public int get_ui_num(string fath)
		{
			// Counts only widgets, never the page itself, so the result sizes the array in
			// get_ui_all_obj.
			int j = 0;
			for (int i = 0; i < gpu_obj.Count; i++)
			{
				gpu_obj_t o = gpu_obj[i];
				if (o.obj_type != objType_UI)
				{
					if (o.father.Equals(fath))
					{
						j++;
					}
				}
			}

			return j;
		}
		//return attributes of all objects in the specified UI
		public Dictionary<string, string>[] get_ui_all_obj(string fath)
		{
			int j = 0;
			int arr_num = get_ui_num(fath);
			// The array is sized by a separate count, so the list must not change between the two
			// passes or the filling loop will not match the array length.
			Dictionary<string, string>[] Object_arr = new Dictionary<string, string>[arr_num];
			j = 0;
			for (int i = 0; i < gpu_obj.Count; i++)
			{
				gpu_obj_t o = gpu_obj[i];
				if (o.obj_type != objType_UI)
				{
					if (o.father.Equals(fath))
					{
						// Each result is a new dictionary filled from get_obj_num, in list order,
						// which is also the order clear_draw paints them in.
						Object_arr[j] = new Dictionary<string, string>();
						Dictionary<string, string> attrs = get_obj_num(i);
						foreach (var item in attrs)
						{
							Object_arr[j].Add(item.Key, item.Value);
						}
						j++;
					}
				}
			}
			return Object_arr;
		}

		/// <summary>
		/// Sets one attribute of the entry at index i by name. Unknown names change nothing. The
		/// whole struct is copied out, changed and stored back at the end. Always returns 0.
		/// </summary>
		int gpu_obj_set(int i, string name, string ve)
		{
			gpu_obj_t temp = gpu_obj[i];
			switch (name)
			{
				case "father": temp.father = ve; break;
				case "name": temp.name = ve; break;
				// Only x is guarded: bad text shows a message box and keeps the old value. Every
				// other numeric key calls int.Parse directly and throws FormatException to the
				// caller.
				case "x":
					int tempx = temp.x;
					try
					{
						temp.x = int.Parse(ve);
					}
					catch (Exception)
					{
						MessageBox.Show("Not Valid Numberic Value! Please Enter Numbers!");
						temp.x = tempx;
					}
					break;
				case "y":
					{
						temp.y = int.Parse(ve);
					}
					break;
				case "w":
					{
						temp.w = int.Parse(ve);
					}
					break;
				case "h":
					{
						temp.h = int.Parse(ve);
					}
					break;
				// Changing obj changes which painter and which lookups treat this entry as a page
				// or a widget.
				case "obj":
					{
						temp.obj_type = int.Parse(ve);
					}
					break;
				case "align":
					{
						temp.align = int.Parse(ve);
					}
					break;
				case "type":
					{
						temp.btype = int.Parse(ve);
					}
					break;
				case "pic": temp.pic = ve; break;
				case "bcolor":
					{
						temp.bcolor = ColorTranslator.FromHtml(ve);
					}
					break;
				case "type1":
					{
						temp.btype1 = int.Parse(ve);
					}
					break;
				case "pic1": temp.pic1 = ve; break;
				case "bcolor1":
					{
						temp.bcolor1 = ColorTranslator.FromHtml(ve);
					}
					break;
				case "str": temp.str = ve; break;
				case "str_font": temp.str_font = ve; break;
				case "str_color":
					{
						temp.str_color = ColorTranslator.FromHtml(ve);
					}
					break;
				case "upe": temp.upe = ve; break;
				case "downe": temp.downe = ve; break;
				case "bar_max":
					{
						temp.bar_max = int.Parse(ve);
					}
					break;
				case "slide_width":
					{
						temp.slide_width = int.Parse(ve);
					}
					break;
				default: break;
			}
			// Without this write-back the change would be lost, because temp is a copy of the
			// struct held in the list.
			gpu_obj[i] = temp;
			return 0;
		}

		/// <summary>
		/// Returns one attribute as text, using the same keys as gpu_obj_set. Unknown keys give "".
		/// </summary>
		public string gpu_obj_get(int i, string name)
		{
			gpu_obj_t temp = gpu_obj[i];
			switch (name)
			{
				case "father": return temp.father;
				case "name": return temp.name;
				case "x": return temp.x.ToString();
				case "y": return temp.y.ToString();
				case "w": return temp.w.ToString();
				case "h": return temp.h.ToString();
				case "obj": return temp.obj_type.ToString();
				case "type": return temp.btype.ToString();
				case "pic": return temp.pic;
				// Color.FromArgb(ToArgb()) removes the known-colour name, so
				// ColorTranslator.ToHtml gives "#RRGGBB" rather than a name such as "White". Alpha
				// is dropped, and an unset colour comes out as "#000000".
				case "bcolor": return ColorTranslator.ToHtml(Color.FromArgb(temp.bcolor.ToArgb()));
				case "type1": return temp.btype1.ToString();
				case "pic1": return temp.pic1;
				case "bcolor1": return ColorTranslator.ToHtml(Color.FromArgb(temp.bcolor1.ToArgb()));
				case "str": return temp.str;
				case "str_font": return temp.str_font;
				case "str_color": return ColorTranslator.ToHtml(Color.FromArgb(temp.str_color.ToArgb()));
				case "upe": return temp.upe;
				case "downe": return temp.downe;
				case "bar_max": return temp.bar_max.ToString();
				case "slide_width": return temp.slide_width.ToString();
				default: break;
			}
			return "";
		}

		/// <summary>
		/// Selects a widget by page and name, storing its index plus one in gpu_obj_now. On false
		/// the previous selection stays.
		/// </summary>
		public bool select_obj(string father, string name)
		{
			for (int i = 0; i < gpu_obj.Count; i++)
			{
				gpu_obj_t o = gpu_obj[i];
				if (o.obj_type != objType_UI)
				{
					if (o.father.Equals(father))
					{
						if (o.name.Equals(name))
						{
							gpu_obj_now = (i + 1);
							return true;
						}
					}
				}
			}
			return false;
		}
		/// <summary>
		/// Writes an attribute of the page named father. Returns false when no such page exists.
		/// </summary>
		public bool set_attr_ui(string father, string name, string data)
		{
			for (int i = 0; i < gpu_obj.Count; i++)
			{
				gpu_obj_t o = gpu_obj[i];
				if (o.obj_type == objType_UI)
				{
					if (o.name.Equals(father))
					{
						gpu_obj_set(i, name, data);
						return  true;
					}
				}
			}
			return false;
		}
		public string get_attr_ui(string father,string name)
		{
			for (int i = 0; i < gpu_obj.Count; i++)
			{
				gpu_obj_t o = gpu_obj[i];
				if (o.obj_type == objType_UI)
				{
					if (o.name.Equals(father))
					{
						return gpu_obj_get(i, name);
					}
				}
			}
			return "";
		}
		/// <summary>
		/// Looks up the widget in the current page held in the field father. No page name is passed
		/// in.
		/// </summary>
		public bool set_attr_obj(string name, string key, string data)
		{
			for (int i = 0; i < gpu_obj.Count; i++)
			{
				gpu_obj_t o = gpu_obj[i];
				if (o.obj_type != objType_UI)
				{
					if (o.father.Equals(father))
					{
						if (o.name.Equals(name))
						{
							gpu_obj_set(i, key, data);
							return true;
						}
					}
				}
			}
			return false;
		}
		/// <summary>
		/// Reads from the current page only, like set_attr_obj, and gives "" when the widget is
		/// missing.
		/// </summary>
		public string get_attr_obj(string name,string key)
		{
			for (int i = 0; i < gpu_obj.Count; i++)
			{
				gpu_obj_t o = gpu_obj[i];
				if (o.obj_type != objType_UI)
				{
					if (o.father.Equals(father))
					{
						if (o.name.Equals(name))
						{
							return gpu_obj_get(i, key);
						}
					}
				}
			}
			return "";
		}
		/// <summary>
		/// Linear check that objattr is one of the obj_attr keys. The match is case-sensitive.
		/// </summary>
		public bool find_obj_attr(string objattr)
		{
			for (int i = 0; i < obj_attr.Length; i++)
			{
				if (obj_attr[i].Equals(objattr))
				{
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Builds a dictionary with one entry per gpu_obj_set key, all as strings. A null string
		/// field is stored as a null value. num must be a valid list index.
		/// </summary>
		public Dictionary<string, string> get_obj_num(int num)
		{
			gpu_obj_t temp = gpu_obj[num];
			Dictionary<string, string> a = new Dictionary<string, string>();
			a.Add("father", temp.father);
			a.Add("name", temp.name);
			a.Add("obj", temp.obj_type.ToString());
			a.Add("type", temp.btype.ToString());
			a.Add("pic", temp.pic);
			a.Add("type1", temp.btype1.ToString());
			a.Add("pic1", temp.pic1);
			a.Add("str", temp.str);
			// Colours go through the same name-stripping conversion as gpu_obj_get, so both give
			// the same text for a colour.
			string ColorHtml = ColorTranslator.ToHtml(Color.FromArgb(temp.bcolor.ToArgb()));

			a.Add("bcolor", ColorHtml);
			string ColorHtml1 = ColorTranslator.ToHtml(Color.FromArgb(temp.bcolor1.ToArgb()));

			a.Add("bcolor1", ColorHtml1);
			a.Add("str_font", temp.str_font);
			a.Add("x", temp.x.ToString());
			a.Add("y", temp.y.ToString());
			a.Add("w", temp.w.ToString());
			a.Add("h", temp.h.ToString());
			ColorHtml = ColorTranslator.ToHtml(Color.FromArgb(temp.str_color.ToArgb()));
			a.Add("str_color", ColorHtml);
			a.Add("upe", temp.upe);
			a.Add("downe", temp.downe);
			a.Add("align", temp.align.ToString());
			a.Add("bar_max", temp.bar_max.ToString());
			a.Add("slide_width", temp.slide_width.ToString());
			return a;
		}

		/// <summary>
		/// Changes the current page used by clear_draw, the hit tests and every method that reads
		/// the father field. The selection index is not reset here.
		/// </summary>
		public void set_fa(string fa)
		{
			father = fa;
		}
		public string get_fa()
		{
			return father;
		}
		/// <summary>
		/// Valid only while something is selected: with gpu_obj_now at 0 this indexes -1.
		/// </summary>
		public Dictionary<string, string> get_faname()
		{
			// gpu_obj_now is 1-based, so one is taken off to get the list index.
			int i = gpu_obj_now - 1;
			return get_obj_num(i);
		}
		/// <summary>
		/// Unlike most lookups this one has no type filter. A page whose father equals its own name
		/// also matches when name is that page name. Returns the 1-based index of the entry
		/// changed, or 0.
		/// </summary>
		public int set_obj(string fa, string name, string type, string data)
		{
			for (int i = 0; i < gpu_obj.Count; i++)
			{
				gpu_obj_t o = gpu_obj[i];
				if (o.father.Equals(fa))
				{
					if (o.name.Equals(name))
					{
						gpu_obj_set(i, type, data);
						return i + 1;
					}
				}
			}
			return 0;
		}
		/// <summary>
		/// Same as the overload above, but matched against the current page.
		/// </summary>
		public int set_obj(string name, string type, string data)
		{
			for (int i = 0; i < gpu_obj.Count; i++)
			{
				gpu_obj_t o = gpu_obj[i];
				if (o.father.Equals(father))
				{
					if (o.name.Equals(name))
					{
						gpu_obj_set(i, type, data);
						return i + 1;
					}
				}
			}
			return 0;
		}
		/// <summary>
		/// Adds a page at (0,0) with the given size, a white colour background and black text.
		/// Nothing stops a second page with the same name. Always returns 0.
		/// </summary>
		public int add_ui(string na, int w, int h)
		{
			gpu_obj_t new_obj = new gpu_obj_t();
			new_obj.father = na;
			new_obj.name = na;
			new_obj.obj_type = objType_UI;
			new_obj.btype = BGType_Color;
			new_obj.bcolor = Color.White;
			new_obj.str_color = Color.Black;
			new_obj.x = 0;
			new_obj.y = 0;
			new_obj.w = w;
			new_obj.h = h;
			gpu_obj.Add(new_obj);
			return 0;
		}
		/// <summary>
		/// Adds a button with silver normal and pressed colours, black text and placement 0.
		/// Callers check for duplicate names themselves, for example with Count_Obj_Name.
		/// </summary>
		public int add_btn(string fa, string na, int x, int y, int w, int h, string str)
		{
			gpu_obj_t new_obj = new gpu_obj_t();
			new_obj.father = fa;
			new_obj.name = na;
			new_obj.obj_type = objType_Button;
			new_obj.btype = BGType_Color;
			new_obj.bcolor = Color.Silver;
			new_obj.btype1 = BGType_Color;
			new_obj.bcolor1 = Color.Silver;
			new_obj.str_color = Color.Black;
			new_obj.x = x;
			new_obj.y = y;
			new_obj.w = w;
			new_obj.h = h;
			new_obj.pic = "";
			new_obj.pic1 = "";
			new_obj.str = str;
			new_obj.align = 0;
			gpu_obj.Add(new_obj);
			return 0;
		}
		public int add_txt(string fa, string na, int x, int y, int w, int h, string str)
		{
			gpu_obj_t new_obj = new gpu_obj_t();
			new_obj.father = fa;
			new_obj.name = na;
			new_obj.obj_type = objType_TextBox;
			new_obj.btype = BGType_Color;
			new_obj.bcolor = Color.Silver;
			new_obj.str_color = Color.Black;
			new_obj.x = x;
			new_obj.y = y;
			new_obj.w = w;
			new_obj.h = h;
			new_obj.str = str;
			new_obj.pic = "";
			new_obj.align = 0;
			gpu_obj.Add(new_obj);
			return 0;
		}
		public int add_lab(string fa, string na, int x, int y, int w, int h, string str)
		{
			gpu_obj_t new_obj = new gpu_obj_t();
			new_obj.father = fa;
			new_obj.name = na;
			new_obj.obj_type = objType_Label;
			new_obj.btype = BGType_Color;
			new_obj.bcolor = Color.Silver;
			new_obj.str_color = Color.Black;
			new_obj.x = x;
			new_obj.y = y;
			new_obj.w = w;
			new_obj.h = h;
			new_obj.str = str;
			new_obj.pic = "";
			new_obj.align = 0;
			gpu_obj.Add(new_obj);
			return 0;
		}
		/// <summary>
		/// Progress bar defaults: str_font "0" makes it horizontal, bar_max 100 and align 0 give a
		/// range of 0 to 100, and str must hold a number for get_pgb_bmp to parse.
		/// </summary>
		public int add_pgb(string fa, string na, int x, int y, int w, int h, string str)
		{
			gpu_obj_t new_obj = new gpu_obj_t();
			new_obj.father = fa;
			new_obj.name = na;
			new_obj.obj_type = objType_PGBar;
			new_obj.btype = BGType_Color;
			new_obj.bcolor = Color.Silver;
			new_obj.btype1 = BGType_Color;
			new_obj.bcolor1 = Color.Green;
			new_obj.x = x;
			new_obj.y = y;
			new_obj.w = w;
			new_obj.h = h;
			new_obj.pic = "";
			new_obj.pic1 = "";
			new_obj.str_font = "0";
			new_obj.bar_max = 100;
			new_obj.align = 0;
			new_obj.str = str;
			gpu_obj.Add(new_obj);
			return 0;
		}
		/// <summary>
		/// Slider defaults match the progress bar, plus a 40-pixel thumb.
		/// </summary>
		public int add_slide(string fa, string na, int x, int y, int w, int h, string str)
		{
			gpu_obj_t new_obj = new gpu_obj_t();
			new_obj.father = fa;
			new_obj.name = na;
			new_obj.obj_type = objType_SlideBar;
			new_obj.btype = BGType_Color;
			new_obj.bcolor = Color.Silver;
			new_obj.btype1 = BGType_Color;
			new_obj.bcolor1 = Color.Green;
			new_obj.x = x;
			new_obj.y = y;
			new_obj.w = w;
			new_obj.h = h;
			new_obj.pic = "";
			new_obj.pic1 = "";
			new_obj.str_font = "0";
			new_obj.bar_max = 100;
			new_obj.align = 0;
			new_obj.str = str;
			new_obj.slide_width = 40;
			gpu_obj.Add(new_obj);
			return 0;
		}
		/// <summary>
		/// Gauge defaults: needle length is half the width, needle pen width 2 (str_font "2"), and
		/// str is the needle angle in degrees. Example: w 120 gives a needle 60 px long.
		/// </summary>
		public int add_gauge(string fa, string na, int x, int y, int w, int h, string str)
		{
			gpu_obj_t new_obj = new gpu_obj_t();
			new_obj.father = fa;
			new_obj.name = na;
			new_obj.obj_type = objType_Gauge;
			new_obj.btype = BGType_Color;
			new_obj.bcolor = Color.Silver;
			new_obj.btype1 = BGType_Color;
			new_obj.bcolor1 = Color.Green;
			new_obj.x = x;
			new_obj.y = y;
			new_obj.w = w;
			new_obj.h = h;
			new_obj.pic = "";
			// Integer division, so an odd width rounds down: w 51 gives 25.
			new_obj.bar_max = w / 2;
			new_obj.str_font = "2";
			new_obj.str = str;
			gpu_obj.Add(new_obj);
			return 0;
		}
		/// <summary>
		/// Draws one glyph as a bit stream that starts at data[addr_start]. Bits are taken least
		/// significant first and run on from row to row without padding to a byte. Example: width
		/// 6, height 2 uses all 8 bits of the first byte and then 4 bits of the next. Each set bit
		/// fills one pixel in str_color.
		/// </summary>
		Graphics Draw_Char(gpu_obj_t gpu_o, byte[] data, int addr_start, int x_start, int y_start, int width, int height, Graphics graphics)
		{
			int index = 0;
			int tempaddr = 0;
			// Despite its name this counts rows, starting at the glyph's top edge.
			int tempX = y_start;
			byte tempdata = data[tempaddr + addr_start];
			for (int y = 0; y < height; y++)
			{
				for (int x = 0; x < width; x++)
				{
					if ((tempdata & 0x01) == 0x01)
					{
						graphics.FillRectangle(new SolidBrush(gpu_o.str_color), x_start + x, tempX, 1, 1);
					}
					tempdata >>= 1;
					index++;
					// After eight bits the next byte is loaded, so glyph sizes elsewhere are
					// computed as width * height / 8 bytes.
					if (index == 8)
					{
						tempaddr++;
						tempdata = data[tempaddr + addr_start];
						index = 0;
					}
				}
				tempX++;
			}
			return graphics;
		}
		/// <summary>
		/// Byte offset of the start of a row of full-width glyphs: pages rows, each of char_perPage
		/// square glyphs of height * height bits. Example: pages 2, 94 per row, height 16 gives 2 *
		/// 94 * 256 / 8 = 6016. Both byte parameters limit the arguments to 0..255.
		/// </summary>
		int Full_Width_Addr_Cal(byte pages, byte char_perPage, int height)
		{
			return (pages * char_perPage * height * height) / 8;
		}
		/// <summary>
		/// Draws gpu_o.str onto bmp in two passes: the first measures the string width for
		/// placement, the second works out each glyph's address and draws it. The string is turned
		/// into bytes with Encoding.Default, and a byte above 0x7F is taken as the lead byte of a
		/// two-byte character for the multi-byte font types.
		/// </summary>
		Bitmap show_font_str(gpu_obj_t gpu_o, byte[] data, int type, int height, Bitmap bmp)
		{
			byte[] tempstrptr = Encoding.Default.GetBytes(gpu_o.str);
			Graphics g = Graphics.FromImage(bmp);
			int stringX = gpu_o.x;
			int stringY = gpu_o.y;
			int StringWidth = 0;
			int StringHeigh = height;
			// Start of the full-width glyphs in the ASCII-plus types: the 224-byte width table
			// plus every half-width glyph for codes 32 to 255. Example: all widths 8 and height 16
			// give 224 + 224 * 16 = 3808.
			int Font_HalfOffest = 224;
			int addrStart = 0;
			int PageAddr_Offest = 0;
			int page_Offest = 0;
			byte char_perpage_Offest = 0;
			byte page_Offest1 = 0;
			for (int i = 0; i < 224; i++)
			{
				Font_HalfOffest += data[i] * height / 8;
			}
			// First pass: adds up the width in pixels without drawing. Full-width characters count
			// as height, and half-width ones use their entry in the width table at data[code -
			// 32].
			for (int i = 0; i < tempstrptr.Length;)
			{
				if (tempstrptr[i] > 0x7F)
				{
					switch (type)
					{
						case create_font.GB2312_ASCII_Type:
						case create_font.GB2312_Type:
						case create_font.Big5_ASCII_Type:
						case create_font.Big5_Type:
							StringWidth += height;
							i += 2;
							break;
						case create_font.ASCII_Type:
							StringWidth += height;
							i += 2;
							break;
						// Here bytes 0xA0 to 0xDF are single-byte half-width characters with their
						// own table widths. Other high bytes start a two-byte character.
						case create_font.Shift_JIS_ASCII_Type:
							{
								if (tempstrptr[i] >= 0xA0 && tempstrptr[i] <= 0xDF)
								{
									StringWidth += data[tempstrptr[i] - 32];
									i += 1;
								}
								else
								{
									StringWidth += height;
									i += 2;
								}
							}
							break;
						case create_font.Shift_JIS_Type:
							StringWidth += height;
							i += 2;
							break;
						case create_font.KSC5601_ASCII_Type:
						case create_font.KSC5601_Type:
							StringWidth += height;
							i += 2;
							break;
						case create_font.Extended_ASCII_Type:
							StringWidth += data[tempstrptr[i] - 32];
							i += 1;
							break;
						default:
							StringWidth += height;
							i += 2;
							break;
					}
				}
				else
				{
					// Font types that include half-width glyphs use the width table.
					// Full-width-only types reserve half the height for an ASCII character, and
					// the drawing pass leaves that space blank.
					switch (type)
					{
						case create_font.GB2312_ASCII_Type:
						case create_font.Big5_ASCII_Type:
						case create_font.ASCII_Type:
						case create_font.Shift_JIS_ASCII_Type:
						case create_font.KSC5601_ASCII_Type:
						case create_font.Extended_ASCII_Type:
						default:
							StringWidth += data[tempstrptr[i] - 32];
							i += 1;
							break;
						case create_font.GB2312_Type:
						case create_font.Big5_Type:
						case create_font.Shift_JIS_Type:
						case create_font.KSC5601_Type:
							StringWidth += (height / 2);
							i += 1;
							break;
					}
				}
			}
			// Placement from align: 0 top left, 1 left middle, 2 left bottom, 3 centre top, 4
			// centre, 5 centre bottom, 6 right top, 7 right middle, 8 right bottom. Example: w 100
			// and width 40 under align 3 move x by 30. Text wider than the box gets a negative
			// offset and starts left of it.
			switch (gpu_o.align)
			{
				case 1:
					stringY += (gpu_o.h - height) / 2;
					break;
				case 2:
					stringY += (gpu_o.h - height) / 1;
					break;
				case 3:
					stringX += (gpu_o.w - StringWidth) / 2;
					break;
				case 4:
					stringX += (gpu_o.w - StringWidth) / 2;
					stringY += (gpu_o.h - height) / 2;
					break;
				case 5:
					stringX += (gpu_o.w - StringWidth) / 2;
					stringY += (gpu_o.h - height) / 1;
					break;
				case 6:
					stringX += (gpu_o.w - StringWidth) / 1;
					break;
				case 7:
					stringX += (gpu_o.w - StringWidth) / 1;
					stringY += (gpu_o.h - height) / 2;
					break;
				case 8:
					stringX += (gpu_o.w - StringWidth) / 1;
					stringY += (gpu_o.h - height) / 1;
					break;
			}
			page_Offest = 0;
			PageAddr_Offest = 0;
			page_Offest1 = 0;
			// Second pass: i advances by one or two bytes per character, and stringX advances by
			// the glyph width or, for characters with no glyph, by a blank gap.
			for (int i = 0; i < tempstrptr.Length;)
			{
				int fontWidth = 0;
				bool drawbmp = false;
				if (tempstrptr[i] > 0x7F)
				{
					switch (type)
					{
						case create_font.GB2312_ASCII_Type:
						case create_font.GB2312_Type:
							fontWidth = height;
							// The hanzi area starts after the 846 glyphs of rows 0xA1 to 0xA9 (9
							// rows of 94).
							PageAddr_Offest = 846 * fontWidth * height / 8;
							page_Offest1 = 94;
							if (tempstrptr[i] >= 0xA1 && tempstrptr[i] <= 0xA9)
							{
								page_Offest = 0xA1;
								char_perpage_Offest = 0xA1;
								byte tempdata = (byte)(tempstrptr[i] - char_perpage_Offest);
								if (type == create_font.GB2312_ASCII_Type)
								{
									// Glyph address = row offset + (trail byte - 0xA1) * glyph
									// size, plus the half-width block for the ASCII variant.
									// Example at height 16 for bytes 0xB1 0xA2 without ASCII:
									// 27072 + 3008 + 32 = 30112.
									addrStart = Font_HalfOffest + Full_Width_Addr_Cal(tempdata, page_Offest1, height) + (tempstrptr[i + 1] - page_Offest) * (fontWidth) * height / 8;
								}
								else
								{
									addrStart = Full_Width_Addr_Cal(tempdata, page_Offest1, height) + (tempstrptr[i + 1] - page_Offest) * (fontWidth) * height / 8;
								}
							}
							else if (tempstrptr[i] >= 0xB0 && tempstrptr[i] <= 0xF7)
							{
								page_Offest = 0xA1;
								char_perpage_Offest = 0xB0;
								byte tempdata = (byte)(tempstrptr[i] - char_perpage_Offest);
								if (type == create_font.GB2312_ASCII_Type)
								{
									addrStart = Font_HalfOffest + PageAddr_Offest + Full_Width_Addr_Cal(tempdata, page_Offest1, height) + (tempstrptr[i + 1] - page_Offest) * (fontWidth) * height / 8;
								}
								else
								{
									addrStart = PageAddr_Offest + Full_Width_Addr_Cal(tempdata, page_Offest1, height) + (tempstrptr[i + 1] - page_Offest) * (fontWidth) * height / 8;
								}
							}
							else
							{
								// Lead bytes outside both areas have no glyph; a full-width gap is
								// left further down.
								drawbmp = true;
							}
							i += 2;
							break;
						case create_font.Big5_ASCII_Type:
						case create_font.Big5_Type:
							fontWidth = height;
							PageAddr_Offest = (63 * height * height) / 8;
							// Each Big5 lead byte covers 157 glyphs: 63 for trail bytes 0x40 to
							// 0x7E, then 94 for 0xA1 to 0xFE. PageAddr_Offest skips the first 63
							// when the trail byte is in the upper range.
							page_Offest1 = 157;
							if (tempstrptr[i] >= 0xA1 && tempstrptr[i] <= 0xF9)
							{
								if (tempstrptr[i + 1] >= 0x40 && tempstrptr[i + 1] <= 0x7E)
								{
									page_Offest = 0x40;
									char_perpage_Offest = 0xA1;
									byte tempdata = (byte)(tempstrptr[i] - char_perpage_Offest);
									if (type == create_font.Big5_ASCII_Type)
									{
										addrStart = Font_HalfOffest + Full_Width_Addr_Cal(tempdata, page_Offest1, height) + (tempstrptr[i + 1] - page_Offest) * (fontWidth) * height / 8;
									}
									else
									{
										addrStart = Full_Width_Addr_Cal(tempdata, page_Offest1, height) + (tempstrptr[i + 1] - page_Offest) * (fontWidth) * height / 8;
									}
								}
								else if (tempstrptr[i + 1] >= 0xA1 && tempstrptr[i + 1] <= 0xFE)
								{
									page_Offest = 0xA1;
									char_perpage_Offest = 0xA1;
									byte tempdata = (byte)(tempstrptr[i] - char_perpage_Offest);
									if (type == create_font.Big5_ASCII_Type)
									{
										// Example at height 16 for bytes 0xA1 0xA1 without ASCII:
										// row 0, plus 63 * 256 / 8 = 2016 to skip the lower range,
										// plus 0, giving 2016.
										addrStart = Font_HalfOffest + Full_Width_Addr_Cal(tempdata, page_Offest1, height) + PageAddr_Offest + (tempstrptr[i + 1] - page_Offest) * (fontWidth) * height / 8;
									}
									else
									{
										addrStart = Full_Width_Addr_Cal(tempdata, page_Offest1, height) + PageAddr_Offest + (tempstrptr[i + 1] - page_Offest) * (fontWidth) * height / 8;
									}
								}
								else
								{
									drawbmp = true;
								}
							}
							else
							{
								drawbmp = true;
							}
							i += 2;
							break;
						case create_font.ASCII_Type:
							i += 2;
							drawbmp = true;
							break;
						case create_font.Shift_JIS_ASCII_Type:
						case create_font.Shift_JIS_Type:
							if (tempstrptr[i] >= 0xA0 && tempstrptr[i] <= 0xDF)
							{
								if (type == create_font.Shift_JIS_ASCII_Type)
								{
									// Half-width single-byte characters share the width table with
									// ASCII, so their address is 224 plus the size of every glyph
									// before them, as in the ASCII branch below.
									fontWidth = data[tempstrptr[i] - 32];
									addrStart = 224;
									for (int ii = 0; ii < (tempstrptr[i] - 32); ii++)
									{
										addrStart += height * data[ii] / 8;
									}
									i += 1;
								}
								else
								{
									drawbmp = true;
									i += 2;
								}
							}
							else if (tempstrptr[i] >= 0x81 && tempstrptr[i] <= 0xEA)
							{
								fontWidth = height;
								// Lead bytes 0xE0 to 0xEA follow the 31 lead bytes 0x81 to 0x9F of
								// 189 glyphs each, so 5859 glyphs are skipped for them. Trail
								// bytes count from 0x40 in both ranges.
								PageAddr_Offest = (5859 * height * height) / 8;
								page_Offest1 = 189;
								if (tempstrptr[i] >= 0x81 && tempstrptr[i] <= 0x9F)
								{
									page_Offest = 0x40;
									char_perpage_Offest = 0x81;
									byte tempdata = (byte)(tempstrptr[i] - char_perpage_Offest);
									if (type == create_font.Shift_JIS_ASCII_Type)
									{
										addrStart = Font_HalfOffest + Full_Width_Addr_Cal(tempdata, page_Offest1, height) + (tempstrptr[i + 1] - page_Offest) * (fontWidth) * height / 8;
									}
									else
									{
										addrStart = Full_Width_Addr_Cal(tempdata, page_Offest1, height) + (tempstrptr[i + 1] - page_Offest) * (fontWidth) * height / 8;
									}
								}
								else if (tempstrptr[i] >= 0xE0 && tempstrptr[i] <= 0xEA)
								{
									page_Offest = 0x40;
									char_perpage_Offest = 0xE0;
									byte tempdata = (byte)(tempstrptr[i] - char_perpage_Offest);
									if (type == create_font.Shift_JIS_ASCII_Type)
									{
										addrStart = Font_HalfOffest + Full_Width_Addr_Cal(tempdata, page_Offest1, height) + PageAddr_Offest + (tempstrptr[i + 1] - page_Offest) * (fontWidth) * height / 8;
									}
									else
									{
										addrStart = Full_Width_Addr_Cal(tempdata, page_Offest1, height) + PageAddr_Offest + (tempstrptr[i + 1] - page_Offest) * (fontWidth) * height / 8;
									}
								}
								else
									drawbmp = true;
								i += 2;
							}
							else
							{
								drawbmp = true;
								i += 2;
							}
							break;
						case create_font.KSC5601_ASCII_Type:
						case create_font.KSC5601_Type:
							fontWidth = height;
							page_Offest1 = 94;
							if (tempstrptr[i] >= 0xA1 && tempstrptr[i] <= 0xFE)
							{
								page_Offest = 0xA1;
								char_perpage_Offest = 0xA1;
								byte tempdata = (byte)(tempstrptr[i] - char_perpage_Offest);
								if (type == create_font.KSC5601_ASCII_Type)
								{
									addrStart = Font_HalfOffest + Full_Width_Addr_Cal(tempdata, page_Offest1, height) + (tempstrptr[i + 1] - page_Offest) * (fontWidth) * height / 8;
								}
								else
								{
									addrStart = Full_Width_Addr_Cal(tempdata, page_Offest1, height) + (tempstrptr[i + 1] - page_Offest) * (fontWidth) * height / 8;
								}
							}
							else
							{
								drawbmp = true;
							}
							i += 2;
							break;
						case create_font.Extended_ASCII_Type:
							fontWidth = data[tempstrptr[i] - 32];
							addrStart = 224;
							for (int ii = 0; ii < (tempstrptr[i] - 32); ii++)
							{
								addrStart += height * data[ii] / 8;
							}
							i += 1;
							break;
						default:
							break;
					}
					// Characters the font cannot show advance by a full-width gap without drawing,
					// keeping the placement from the first pass.
					if (drawbmp)
					{
						stringX += height;
						continue;
					}
				}
				else
				{
					switch (type)
					{
						case create_font.GB2312_Type:
						case create_font.Big5_Type:
						case create_font.Shift_JIS_Type:
						case create_font.KSC5601_Type:
							// Full-width-only fonts hold no ASCII glyphs, so ASCII characters
							// leave a half-width gap.
							fontWidth = (height / 2);
							i += 1;
							drawbmp = true;
							break;
						case create_font.GB2312_ASCII_Type:
						case create_font.Big5_ASCII_Type:
						case create_font.ASCII_Type:
						case create_font.Shift_JIS_ASCII_Type:
						case create_font.KSC5601_ASCII_Type:
						case create_font.Extended_ASCII_Type:
						default:
							// Half-width glyph address: 224 plus height * width / 8 for each code
							// below this one. Example: '!' at height 16 after a space 4 px wide
							// gives 224 + 8 = 232.
							fontWidth = data[tempstrptr[i] - 32];
							addrStart = 224;
							for (int ii = 0; ii < (tempstrptr[i] - 32); ii++)
							{
								addrStart += height * data[ii] / 8;
							}
							i += 1;
							break;
					}
					if (drawbmp)
					{
						stringX += height / 2;
						continue;
					}
				}
				// Draws at the current pen position. stringX then moves by this glyph's width, so
				// proportional widths from the table line up.
				g = Draw_Char(gpu_o, data, addrStart, stringX, stringY, fontWidth, height, g);
				stringX += fontWidth;
			}
			return bmp;
		}

		/// <summary>
		/// Ends a drag: clears the anchor and the press flag, while the selection stays.
		/// </summary>
		public void obj_move_up()
		{
			mx = 0;
			my = 0;
			down = false;
		}

		/// <summary>
		/// Drags the selected widget by the change in pointer position since the last call. The
		/// first call after the anchor is cleared only records the position. Example: anchor x 100
		/// and next x 105 move the widget 5 px right.
		/// </summary>
		public void obj_move(int x, int y, int lcd_DisplayWidth, int lcd_DisplayHeight)
		{
			x = (int)(x * lcs_zoom);
			y = (int)(y * lcs_zoom);
			if (gpu_obj_now > 0)
			{
				if (my == 0 && mx == 0)
				{
					mx = x;
					my = y;
				}
				else
				{
					int i = gpu_obj_now - 1;
					int x1 = gpu_obj[i].x + (x - mx);
					int y1 = gpu_obj[i].y + (y - my);
					gpu_obj_t temp = gpu_obj[i];
					// The move is taken only if the widget stays strictly inside the display, with
					// x and y above 0 and the far edges below the display size. The anchor is
					// updated either way, so a refused step is not made up later.
					if (x1 > 0 && y1 > 0)
					{
						if ((x1 + (gpu_obj[i].w)) < lcd_DisplayWidth && (y1 + (gpu_obj[i].h)) < lcd_DisplayHeight)
						{
							temp.x = temp.x + (x - mx);
							temp.y = temp.y + (y - my);
						}
					}
					mx = x;
					my = y;
					gpu_obj[i] = temp;
				}
			}
		}

		/// <summary>
		/// Resizes the selected widget. move is the edge code from check_num_sel_move: 5 left, 7
		/// right, 6 bottom, 8 top. Moving the left or top edge changes position and size in
		/// opposite directions, so the other edge stays put. Any other code keeps the size and only
		/// clamps position.
		/// </summary>
		public void obj_move(int move, int x, int y, int lcd_DisplayWidth, int lcd_DisplayHeight)
		{
			x = (int)(x * lcs_zoom);
			y = (int)(y * lcs_zoom);
			if (gpu_obj_now > 0)
			{
				if (my == 0 && mx == 0)
				{
					mx = x;
					my = y;
				}
				else
				{
					int i = gpu_obj_now - 1;
					gpu_obj_t temp = gpu_obj[i];

					int x1 = gpu_obj[i].x + (x - mx);
					int y1 = gpu_obj[i].y + (y - my);

					if (move == 5)
					{
						temp.x = x1;
						temp.w = temp.w - (x - mx);
						// Sizes never go below 5 px, so an edge cannot be dragged past the
						// opposite one.
						if (temp.w < 5) temp.w = 5;
					}
					else if (move == 7)
					{
						temp.w = temp.w + (x - mx);
						if (temp.w < 5) temp.w = 5;
					}
					else if (move == 6)
					{
						temp.h = temp.h + (y - my);
						if (temp.h < 5) temp.h = 5;
					}
					else if (move == 8)
					{
						temp.y = y1;
						temp.h = temp.h - (y - my);
						if (temp.h < 5) temp.h = 5;
					}

					// Clamps the result to the display. A far edge past the display moves the
					// widget back by the overshoot. The x case measures from the stored x and the
					// y case from the new one.
					if (temp.x < 0) temp.x = 0;
					if (temp.y < 0) temp.y = 0;
					if ((temp.x + temp.w) > lcd_DisplayWidth) temp.x = gpu_obj[i].x - ((temp.x + temp.w) - lcd_DisplayWidth);
					if ((temp.y + temp.h) > lcd_DisplayHeight) temp.y = temp.y - ((temp.y + temp.h) - lcd_DisplayHeight);
					mx = x;
					my = y;

					// When either background is an external picture the result is dropped: the
					// anchor moves but the widget keeps its old size and place.
					if (gpu_obj[i].btype == BGType_ExtPicture || gpu_obj[i].btype1 == BGType_ExtPicture)
					{
						return;
					}
					// Gauges are kept square, with height following width, so the needle circle
					// fits.
					if (gpu_obj[i].obj_type == objType_Gauge)
					{
						temp.h = temp.w;
					}
					gpu_obj[i] = temp;
				}
			}
		}
		
		/// <summary>
		/// Page background. An external picture is loaded at the image's own size, not the page
		/// size. A missing file and background types other than picture or colour give a blank
		/// page-sized bitmap.
		/// </summary>
		Bitmap get_ui_bmp(int i)
		{
        	gpu_obj_t o = gpu_obj[i];
            
			int htype = o.btype;
			if (htype == BGType_ExtPicture)
			{
				string name = o.pic;
				if (System.IO.File.Exists(name))
				{
					// The file image is copied into a new Bitmap and then disposed, so the file is
					// not held open by Image.FromFile after this returns.
					using (Image srcImg = Image.FromFile(name))
					{
						Bitmap bmp1 = new Bitmap(srcImg);
						return bmp1;
					}
				}
				else
				{
					return new Bitmap(gpu_obj[i].w, gpu_obj[i].h);
				}
			}
			else if (htype == BGType_Color)
			{
				Bitmap bmp1 = new Bitmap(gpu_obj[i].w, gpu_obj[i].h);
				Graphics g = Graphics.FromImage(bmp1);
				SolidBrush solid = new SolidBrush(o.bcolor);
				g.FillRectangle(solid, 0, 0, gpu_obj[i].w, gpu_obj[i].h);
				return bmp1;
			}
			return new Bitmap(gpu_obj[i].w, gpu_obj[i].h);
		}

		/// <summary>
		/// Switches the outline and name overlay drawn by every painter, for example off for a
		/// clean preview.
		/// </summary>
		public void set_obj_info(bool en)
		{
			obj_info = en;
		}
		
		/// <summary>
		/// Paints a text-style widget onto bmp: background by btype, optional overlay, then text in
		/// the first loaded font whose name equals str_font. If no font matches, no text is drawn.
		/// </summary>
		Bitmap get_obj_bmp(Bitmap bmp, int i)
		{
			gpu_obj_t o = gpu_obj[i];
			Graphics g = Graphics.FromImage(bmp);
			switch (o.btype)
			{
				// The source rectangle equals the widget's own box, so pic is taken as a full-page
				// picture and the part under the widget is copied.
				case BGType_PtPicture:
					{
						if (System.IO.File.Exists(o.pic))
						{
							Image srcImg = Image.FromFile(o.pic);
							Point p1 = new Point(o.x, o.y);
							Point p2 = new Point(o.x + (o.w), o.y);
							Point p3 = new Point(o.x, o.y + (o.h));
							Point[] points = { p1, p2, p3 };

							Rectangle srcRect = new Rectangle(o.x, o.y, o.w, o.h);
							GraphicsUnit Unit = GraphicsUnit.Pixel;
							g.DrawImage(srcImg, points, srcRect, Unit);
						}
					}
					break;
				case BGType_ExtPicture:
					{
						if (System.IO.File.Exists(o.pic))
						{
							Image srcImg = Image.FromFile(o.pic);
							g.DrawImage(srcImg, o.x, o.y, o.w, o.h);
						}
					}
					break;
				case BGType_Color:
					{
						g.FillRectangle(new SolidBrush(o.bcolor), o.x, o.y, o.w, o.h);
					}
					break;

			}
			// Red marks the selected widget and blue the others. gpu_obj_now - 1 is -1 when
			// nothing is selected, so every widget is blue then.
			if (obj_info)
			{
				if (i == (gpu_obj_now - 1))
				{
					g.DrawRectangle(new Pen(Color.Red), gpu_obj[i].x, gpu_obj[i].y, gpu_obj[i].w, gpu_obj[i].h);
				}
				else
				{
					g.DrawRectangle(new Pen(Color.Blue), gpu_obj[i].x, gpu_obj[i].y, gpu_obj[i].w, gpu_obj[i].h);
				}
				g.DrawString(o.name, new Font("Arial", 7), new SolidBrush(Color.Red), o.x, o.y);
			}
			int iii;
			for (iii = 0; iii < gpu_font.Count; iii++)
			{
				gpu_font_t t = gpu_font[iii];
				if(t.name.Equals(o.str_font))
				{
					return show_font_str(o, t.data, t.type, t.height, bmp);
				}
			}
			return bmp;
		}
		/// <summary>
		/// Paints a progress bar: background, then a fill whose length is proportional to the value
		/// in str. Only colour and PtPicture fills are drawn, and str_font values other than "0"
		/// and "1" give no fill.
		/// </summary>
		Bitmap get_pgb_bmp(Bitmap bmp, int i)
		{
			gpu_obj_t o = gpu_obj[i];
			Graphics g = Graphics.FromImage(bmp);
			switch (o.btype)
			{
				case BGType_PtPicture:
					{
						if (System.IO.File.Exists(o.pic))
						{
							Image srcImg = Image.FromFile(o.pic);
							Point p1 = new Point(o.x, o.y);
							Point p2 = new Point(o.x + (o.w), o.y);
							Point p3 = new Point(o.x, o.y + (o.h));
							Point[] points = { p1, p2, p3 };

							Rectangle srcRect = new Rectangle(o.x, o.y, o.w, o.h);
							GraphicsUnit Unit = GraphicsUnit.Pixel;
							g.DrawImage(srcImg, points, srcRect, Unit);
						}
					}
					break;
				case BGType_ExtPicture:
					{
						if (System.IO.File.Exists(o.pic))
						{
							Image srcImg = Image.FromFile(o.pic);
							g.DrawImage(srcImg, o.x, o.y, o.w, o.h);
						}
					}
					break;
				case BGType_Color:
					{
						g.FillRectangle(new SolidBrush(o.bcolor), o.x, o.y, o.w, o.h);
					}
					break;
			}
			int tempdata;
			if (o.str_font == "0")
			{
				// Fill length = w * (value - align) / (bar_max - align). Example: w 200, value "50",
				// bar_max 100 and align 0 give 100 px.
				tempdata = (o.w * (int.Parse(o.str) - o.align)) / (o.bar_max - o.align);

				switch (o.btype1)
				{
					case BGType_PtPicture:
						{
							if (System.IO.File.Exists(o.pic1))
							{
								Image srcImg = Image.FromFile(o.pic1);
								Point p1 = new Point(o.x, o.y);
								Point p2 = new Point(o.x + (tempdata), o.y);
								Point p3 = new Point(o.x, o.y + (o.h));
								Point[] points = { p1, p2, p3 };

								Rectangle srcRect = new Rectangle(o.x, o.y, tempdata, o.h);
								GraphicsUnit Unit = GraphicsUnit.Pixel;
								g.DrawImage(srcImg, points, srcRect, Unit);
							}
						}
						break;
					case BGType_Color:
						{
							g.FillRectangle(new SolidBrush(o.bcolor1), o.x, o.y, tempdata, o.h);
						}
						break;
				}
			}
			else if (o.str_font == "1")
			{
				// Vertical bars fill upward from the bottom edge. Example: h 100, value 30, range
				// 0 to 100 give a 30 px fill starting at y + 70.
				tempdata = (o.h * (int.Parse(o.str) - o.align)) / (o.bar_max - o.align);
				switch (o.btype1)
				{
					case BGType_PtPicture:
						{
							if (System.IO.File.Exists(o.pic1))
							{
								Image srcImg = Image.FromFile(o.pic1);
								Point p1 = new Point(o.x, o.y + o.h - tempdata);
								Point p2 = new Point(o.x + o.w, o.y + o.h - tempdata);
								Point p3 = new Point(o.x, o.y + o.h);
								Point[] points = { p1, p2, p3 };

								Rectangle srcRect = new Rectangle(o.x, o.y + o.h - tempdata, o.w, tempdata);
								GraphicsUnit Unit = GraphicsUnit.Pixel;
								g.DrawImage(srcImg, points, srcRect, Unit);
							}
						}
						break;
					case BGType_Color:
						{
							g.FillRectangle(new SolidBrush(o.bcolor1), o.x, o.y + o.h - tempdata, o.w, tempdata);
						}
						break;
				}
			}
			if (obj_info)
			{
				if (i == (gpu_obj_now - 1))
				{
					g.DrawRectangle(new Pen(Color.Red), gpu_obj[i].x, gpu_obj[i].y, gpu_obj[i].w, gpu_obj[i].h);
				}
				else
				{
					g.DrawRectangle(new Pen(Color.Blue), gpu_obj[i].x, gpu_obj[i].y, gpu_obj[i].w, gpu_obj[i].h);
				}
				g.DrawString(o.name, new Font("Arial", 7), new SolidBrush(Color.Red), o.x, o.y);
			}
			return bmp;
		}
		
		/// <summary>
		/// Paints a slider: track background, then a thumb slide_width long placed by the value in
		/// str. Horizontal and vertical follow str_font "0" and "1" as for progress bars.
		/// </summary>
		public Bitmap get_slide_bmp(Bitmap bmp, int i)
		{
			gpu_obj_t o = gpu_obj[i];
			Graphics g = Graphics.FromImage(bmp);
			switch (o.btype)
			{
				case BGType_PtPicture:
					{
						if (System.IO.File.Exists(o.pic))
						{
							Image srcImg = Image.FromFile(o.pic);
							Point p1 = new Point(o.x, o.y);
							Point p2 = new Point(o.x + (o.w), o.y);
							Point p3 = new Point(o.x, o.y + (o.h));
							Point[] points = { p1, p2, p3 };

							Rectangle srcRect = new Rectangle(o.x, o.y, o.w, o.h);
							GraphicsUnit Unit = GraphicsUnit.Pixel;
							g.DrawImage(srcImg, points, srcRect, Unit);
						}
					}
					break;
				case BGType_ExtPicture:
					{
						if (System.IO.File.Exists(o.pic))
						{
							Image srcImg = Image.FromFile(o.pic);
							g.DrawImage(srcImg, o.x, o.y, o.w, o.h);
						}
					}
					break;
				case BGType_Color:
					{
						g.FillRectangle(new SolidBrush(o.bcolor), o.x, o.y, o.w, o.h);
					}
					break;
			}
			int tempdata;
			if (o.str_font == "0")
			{
				// Thumb offset = (value - align) * (track - slide_width) / range, so the thumb stays
				// inside the track. Example: w 200, slide_width 40, value 50, align 0, range 100
				// give 80 px.
				tempdata = ((int.Parse(o.str) - o.align) * (o.w - o.slide_width)) / (o.bar_max - o.align);
				switch (o.btype1)
				{
					case BGType_PtPicture:
						{
							if (System.IO.File.Exists(o.pic1))
							{
								Image srcImg = Image.FromFile(o.pic1);
								Point p1 = new Point(o.x + tempdata, o.y);
								Point p2 = new Point(o.x + tempdata + o.slide_width, o.y);
								Point p3 = new Point(o.x + tempdata, o.y + o.h);
								Point[] points = { p1, p2, p3 };

								Rectangle srcRect = new Rectangle(o.x + tempdata, o.y, o.slide_width, o.h);
								GraphicsUnit Unit = GraphicsUnit.Pixel;
								g.DrawImage(srcImg, points, srcRect, Unit);
							}
						}
						break;
					case BGType_ExtPicture:
						{
							if (System.IO.File.Exists(o.pic1))
							{
								Image srcImg = Image.FromFile(o.pic1);
								g.DrawImage(srcImg, o.x + tempdata, o.y, o.slide_width, o.h);
							}
						}
						break;
					case BGType_Color:
						{
							g.FillRectangle(new SolidBrush(o.bcolor1), o.x + tempdata, o.y, o.slide_width, o.h);
						}
						break;
				}
			}
			else if (o.str_font == "1")
			{
				tempdata = ((int.Parse(o.str) - o.align) * (o.h - o.slide_width)) / (o.bar_max - o.align);
				// Flipped so larger values sit higher. Example: h 200, slide_width 40, value 25,
				// range 0 to 100 give 40, then 200 - 40 - 40 = 120 px from the top.
				tempdata = o.h - o.slide_width - tempdata;
				switch (o.btype1)
				{
					case BGType_PtPicture:
						{
							if (System.IO.File.Exists(o.pic1))
							{
								Image srcImg = Image.FromFile(o.pic1);
								Point p1 = new Point(o.x, o.y + tempdata);
								Point p2 = new Point(o.x + o.w, o.y + tempdata);
								Point p3 = new Point(o.x, o.y + tempdata + o.slide_width);
								Point[] points = { p1, p2, p3 };

								Rectangle srcRect = new Rectangle(o.x, o.y + tempdata, o.w, o.slide_width);
								GraphicsUnit Unit = GraphicsUnit.Pixel;
								g.DrawImage(srcImg, points, srcRect, Unit);
							}
						}
						break;
					case BGType_ExtPicture:
						{
							if (System.IO.File.Exists(o.pic1))
							{
								Image srcImg = Image.FromFile(o.pic1);
								g.DrawImage(srcImg, o.x, o.y + tempdata, o.w, o.slide_width);
							}
						}
						break;
					case BGType_Color:
						{
							g.FillRectangle(new SolidBrush(o.bcolor1), o.x, o.y + tempdata, o.w, o.slide_width);
						}
						break;
				}
			}
			if (obj_info)
			{
				if (i == (gpu_obj_now - 1))
				{
					g.DrawRectangle(new Pen(Color.Red), gpu_obj[i].x, gpu_obj[i].y, gpu_obj[i].w, gpu_obj[i].h);
				}
				else
				{
					g.DrawRectangle(new Pen(Color.Blue), gpu_obj[i].x, gpu_obj[i].y, gpu_obj[i].w, gpu_obj[i].h);
				}
				g.DrawString(o.name, new Font("Arial", 7), new SolidBrush(Color.Red), o.x, o.y);
			}
			return bmp;
		}

		/// <summary>
		/// Paints a gauge: background, then, only when btype1 is a colour, a needle from the box
		/// centre, with length bar_max, pen width from str_font and angle from str in degrees.
		/// </summary>
		Bitmap get_gauge_bmp(Bitmap bmp, int i)
		{
			gpu_obj_t o = gpu_obj[i];
			Graphics g = Graphics.FromImage(bmp);
			switch (o.btype)
			{
				case BGType_PtPicture:
					{
						if (System.IO.File.Exists(o.pic))
						{
							Image srcImg = Image.FromFile(o.pic);
							Point p1 = new Point(o.x, o.y);
							Point p2 = new Point(o.x + (o.w), o.y);
							Point p3 = new Point(o.x, o.y + (o.h));
							Point[] points = { p1, p2, p3 };

							Rectangle srcRect = new Rectangle(o.x, o.y, o.w, o.h);
							GraphicsUnit Unit = GraphicsUnit.Pixel;
							g.DrawImage(srcImg, points, srcRect, Unit);
						}
					}
					break;
				case BGType_ExtPicture:
					{
						if (System.IO.File.Exists(o.pic))
						{
							Image srcImg = Image.FromFile(o.pic);
							g.DrawImage(srcImg, o.x, o.y, o.w, o.h);
						}
					}
					break;
				case BGType_Color:
					{
						g.FillRectangle(new SolidBrush(o.bcolor), o.x, o.y, o.w, o.h);
					}
					break;
			}

			if (o.btype1 == BGType_Color)
			{
				// Centre of the box. (w - 1) / 2 keeps it on a pixel inside even-sized boxes: w
				// 100 gives an offset of 49.
				int x = o.x + (o.w - 1) / 2;
				int y = o.y + (o.h - 1) / 2;
				int r = o.bar_max;
				Pen pen = new Pen(o.bcolor1, int.Parse(o.str_font));
				Point pp = new Point(x, y);
				// The end point is the centre minus r·cos and minus r·sin, so 0 degrees points
				// left, 90 up and 180 right. Convert.ToInt32 rounds to the nearest whole number.
				Point pp2 = new Point(x - Convert.ToInt32((r) * Math.Cos((int.Parse(o.str)) * Math.PI / 180)),
				y - Convert.ToInt32((r) * Math.Sin((int.Parse(o.str)) * Math.PI / 180)));
				// The end is clamped only at the left and top edges. Example: w 100, r 50, 90
				// degrees gives y + 49 - 50 = y - 1, which becomes y.
				pp2.X = pp2.X < o.x ? o.x : pp2.X;
				pp2.Y = pp2.Y < o.y ? o.y : pp2.Y;
				g.DrawLine(pen, pp, pp2);
			}

			if (obj_info)
			{
				if (i == (gpu_obj_now - 1))
				{
					g.DrawRectangle(new Pen(Color.Red), gpu_obj[i].x, gpu_obj[i].y, gpu_obj[i].w, gpu_obj[i].h);
				}
				else
				{
					g.DrawRectangle(new Pen(Color.Blue), gpu_obj[i].x, gpu_obj[i].y, gpu_obj[i].w, gpu_obj[i].h);
				}
				g.DrawString(o.name, new Font("Arial", 7), new SolidBrush(Color.Red), o.x, o.y);
			}
			return bmp;
		}

		/// <summary>
		/// Draws the current page: background first, then its widgets in list order, so later ones
		/// cover earlier ones. temp is null when the page is missing.
		/// </summary>
		public Bitmap clear_draw()
		{
			Bitmap temp = null;
			int i;
			for (i = 0; i < gpu_obj.Count; i++)
			{
				gpu_obj_t o = gpu_obj[i];
				if (o.obj_type == objType_UI)
				{
					if (o.name.Equals(father))
					{
						temp = get_ui_bmp(i);
						break;
					}
				}
			}

			// Widgets are chosen by the current page and sent to the painter for their type.
			// Buttons, labels, text boxes and any other type go to get_obj_bmp.
			for (i = 0; i < gpu_obj.Count; i++)
			{
				if (gpu_obj[i].obj_type != objType_UI)
				{
					if (gpu_obj[i].father.Equals(father))
					{
						switch (gpu_obj[i].obj_type)
						{
							case objType_PGBar:
								{
									temp = get_pgb_bmp(temp, i);
								}
								break;
							case objType_SlideBar:
								{
									temp = get_slide_bmp(temp, i);
								}
								break;
							case objType_Gauge:
								{
									temp = get_gauge_bmp(temp, i);
								}
								break;
							default:
								temp = get_obj_bmp(temp, i);
								break;
						}
					}
				}
			}
			return temp;
		}
		/// <summary>
		/// Paints a widget in its pressed look, using the second background set and the same text
		/// rendering as get_obj_bmp. The name is printed when obj_info is set, but no outline is
		/// drawn.
		/// </summary>
		public Bitmap get_obj_pressed_bmp(Bitmap bmp, int i)
		{
			gpu_obj_t o = gpu_obj[i];
			Graphics g = Graphics.FromImage(bmp);
			switch (o.btype1)
			{
				case BGType_PtPicture:
					{
						if (System.IO.File.Exists(o.pic1))
						{
							Image srcImg = Image.FromFile(o.pic1);
							Point p1 = new Point(o.x, o.y);
							Point p2 = new Point(o.x + o.w, o.y);
							Point p3 = new Point(o.x, o.y + o.h);
							Point[] points = { p1, p2, p3 };

							Rectangle srcRect = new Rectangle(o.x, o.y, o.w, o.h);
							GraphicsUnit Unit = GraphicsUnit.Pixel;
							g.DrawImage(srcImg, points, srcRect, Unit);
						}
					}
					break;
				case BGType_ExtPicture:
					{
						if (System.IO.File.Exists(o.pic1))
						{
							Image srcImg = Image.FromFile(o.pic1);
							g.DrawImage(srcImg, o.x, o.y, o.w, o.h);
						}
					}
					break;
				case BGType_Color:
					{
						g.FillRectangle(new SolidBrush(o.bcolor1), o.x, o.y, o.w, o.h);
					}
					break;
			}
			if (obj_info)
			{
				g.DrawString(o.name, new Font("Arial", 7), new SolidBrush(Color.Red), o.x, o.y);
			}
			int iii;
			for (iii = 0; iii < gpu_font.Count; iii++)
			{
				gpu_font_t t = gpu_font[iii];
				if (t.name.Equals(o.str_font))
				{
					return show_font_str(o, t.data, t.type, t.height, bmp);
				}
			}
			return bmp;
		}
		/// <summary>
		/// Drops the selection and the drag anchor. down is left as it is.
		/// </summary>
		public void clr_selected_obj()
		{
			mx = 0;
			my = 0;
			gpu_obj_now = 0;
		}
		
		/// <summary>
		/// Press handling on the current page. Returns 3 when a different widget becomes selected,
		/// 1 when the selected widget is pressed again (its drag anchor is reset), 2 when a click
		/// on empty space clears a selection, and 0 when nothing was selected or hit.
		/// </summary>
		public int check_num(int x, int y)
		{
			x = (int)(x * lcs_zoom);
			y = (int)(y * lcs_zoom);
			// Scans from the end of the list, which clear_draw paints last, so the widget on top
			// wins where several overlap.
			for (int i = gpu_obj.Count - 1; i >= 0; i--)
			{
				gpu_obj_t o = gpu_obj[i];
				if (o.obj_type != objType_UI)
				{
					if (o.father.Equals(father))
					{
						// Strict comparisons, so a point exactly on a border counts as outside.
						// Example: x 10 and w 50 accept 11 to 59.
						if (((o.x) < x) && ((o.y) < y) && ((o.x + o.w) > x) && ((o.y + o.h) > y))
						{
							if (gpu_obj_now != (i + 1))
							{
								gpu_obj_now = (i + 1);
								down = true;
								return 3;
							}
							else
							{
								down = true;
								mx = 0;
								my = 0;
								return 1;
							}
						}
					}
				}
			}
			mx = 0;
			my = 0;
			if (gpu_obj_now > 0)
			{
				gpu_obj_now = 0;
				return 2;
			}
			return 0;
		}
		/// <summary>
		/// Same hit test as check_num but changes no state: 2 for an unselected widget, 1 for the
		/// selected one, 0 for none. It scans from the start of the list, so among overlapping
		/// widgets the one painted first is reported.
		/// </summary>
		public int check_num_sel(int x, int y)
		{
			x = (int)(x * lcs_zoom);
			y = (int)(y * lcs_zoom);
			for (int i = 0; i < gpu_obj.Count; i++)
			{
				gpu_obj_t o = gpu_obj[i];
				if (o.obj_type != objType_UI)
				{
					if (o.father.Equals(father))
					{
						if (((o.x) < x) && ((o.y) < y) && ((o.x + o.w) > x) && ((o.y + o.h) > y))
						{
							if (gpu_obj_now != (i + 1))
								return 2;
							return 1;
						}
					}
				}
			}
			return 0;
		}
		/// <summary>
		/// Returns the name of the first widget on page father that contains the point, or "". The
		/// coordinates are not multiplied by lcs_zoom here.
		/// </summary>
		public string check_click(string father, int x, int y)
		{
			for (int i = 0; i < gpu_obj.Count; i++)
			{
				if (gpu_obj[i].obj_type != objType_UI)
				{
					if (gpu_obj[i].father.Equals(father))
					{
						if (((gpu_obj[i].x) < x) && ((gpu_obj[i].y) < y) && ((gpu_obj[i].x + gpu_obj[i].w) > x) && ((gpu_obj[i].y + gpu_obj[i].h) > y))
						{
							return gpu_obj[i].name;
						}
					}
				}
			}
			return "";
		}
		/// <summary>
		/// Like check_click, but the point is scaled by lcs_zoom first.
		/// </summary>
		public string check_click_obj(string father, int x, int y)
		{
			x = (int)(x * lcs_zoom);
			y = (int)(y * lcs_zoom);
			for (int i = 0; i < gpu_obj.Count; i++)
			{
				if (gpu_obj[i].obj_type != objType_UI)
				{
					if (gpu_obj[i].father.Equals(father))
					{
						if (((gpu_obj[i].x) < x) && ((gpu_obj[i].y) < y) && ((gpu_obj[i].x + gpu_obj[i].w) > x) && ((gpu_obj[i].y + gpu_obj[i].h) > y))
						{
							return gpu_obj[i].name;
						}
					}
				}
			}
			return "";
		}

		public string check_click_slider_obj(string father, int x, int y)
		{
			x = (int)(x * lcs_zoom);
			y = (int)(y * lcs_zoom);
			for (int i = 0; i < gpu_obj.Count; i++)
			{
				if (gpu_obj[i].obj_type != objType_UI)
				{
					if (gpu_obj[i].father.Equals(father))
					{
						if (((gpu_obj[i].x) < x) && ((gpu_obj[i].y) < y) && ((gpu_obj[i].x + gpu_obj[i].w) > x) && ((gpu_obj[i].y + gpu_obj[i].h) > y))
						{
							return gpu_obj[i].name;
						}
					}
				}
			}
			return "";
		}

		/// <summary>
		/// True when any entry, page or widget, has this page and name. A page matches when both
		/// arguments equal its name.
		/// </summary>
		public bool check_obj(string father,string name)
		{
			for (int i = 0; i < gpu_obj.Count; i++)
			{
				if (gpu_obj[i].father.Equals(father))
				{
					if (gpu_obj[i].name.Equals(name))
					{
						return true;
					}
				}
			}
			return false;
		}
		/// <summary>
		/// Decides whether a press on the selected widget grabs an edge (5 left, 7 right, 6 bottom,
		/// 8 top) for obj_move to resize, or the body (1). The edge bands are 5 px wide and are
		/// checked in that order, so a corner counts as left or right. Example: x 10, w 50: point
		/// 12 gives 5, point 58 gives 7. An unselected widget gives 2, and no hit 0.
		/// </summary>
		public int check_num_sel_move(int x, int y)
		{
			x = (int)(lcs_zoom * x);
			y = (int)(lcs_zoom * y);
			for (int i = 0; i < gpu_obj.Count; i++)
			{
				gpu_obj_t o = gpu_obj[i];
				if (o.obj_type != objType_UI)
				{
					if (o.father.Equals(father))
					{
						if (((o.x) < x) && ((o.y) < y) && ((o.x + o.w) > x) && ((o.y + o.h) > y))
						{
							if (gpu_obj_now != (i + 1))
								return 2;
							if ((o.x + 5) > x)
							{
								return 5;
							}
							else if ((o.x + o.w) < (x + 5))
							{
								return 7;
							}
							else if ((o.y + o.h) < (y + 5))
							{
								return 6;
							}
							else if ((o.y + 5) > y)
							{
								return 8;
							}
							return 1;
						}
					}
				}
			}
			return 0;
		}
		/// <summary>
		/// Reports whether a press on a widget is still active; the coordinates are ignored.
		/// </summary>
		public bool check_move(int x, int y)
		{
			if (down)
				return true;
			else
				return false;
		}

		/// <summary>
		/// Returns a new array of five null strings.
		/// </summary>
		public string[] cv_obj()
		{
			string[] temp = new string[5];
			return temp;
		}
		/// <summary>
		/// Counts pages whose father is uiName. Because add_ui sets a page's father to its own
		/// name, this counts pages with that name.
		/// </summary>
		public int Count_ui_Name(string uiName)
		{
			int i, j;
			for (i = 0, j = 0; i < gpu_obj.Count; i++)
			{

				if (gpu_obj[i].father.Equals(uiName) && gpu_obj[i].obj_type.Equals(objType_UI))
				{
					j++;
				}
			}
			return j;
		}
		/// <summary>
		/// Counts entries in the current page with this name, pages included when their name equals
		/// the page name.
		/// </summary>
		public int Count_Obj_Name(string name)
		{
			int i, j;
			for (i = 0, j = 0; i < gpu_obj.Count; i++)
			{
				if (gpu_obj[i].father.Equals(father))
				{
					if (gpu_obj[i].name.Equals(name))
					{
						j++;
					}
				}
			}
			return j;
		}

		/// <summary>
		/// Type of the first entry in the current page with this name, or -1.
		/// </summary>
		public int Get_Object_Type(string name)
		{
			int i;
			for (i = 0; i < gpu_obj.Count; i++)
			{
				if (gpu_obj[i].father.Equals(father))
				{
					if (gpu_obj[i].name.Equals(name))
					{
						return gpu_obj[i].obj_type;
					}
				}
			}
			return -1;
		}

		/// <summary>
		/// Returns a copy of the first entry in the current page with this name. Changing it does
		/// not change the list.
		/// </summary>
		public gpu_obj_t Get_Object(string name)
		{
			gpu_obj_t temp = new gpu_obj_t();
			int i;
			for (i = 0; i < gpu_obj.Count; i++)
			{
				if (gpu_obj[i].father.Equals(father))
				{
					if (gpu_obj[i].name.Equals(name))
					{
						return gpu_obj[i];
					}
				}
			}
			// When nothing matches, the result is a default struct: obj_type 0, which is not one
			// of the objType values, and null strings.
			return temp;
		}
	}
}
