/*
 * Defines the data objects passed to and from the translation server, plus small geometry and
 * range helpers used around them. Request beans derive from ServerInfoBean, which keeps a
 * CommonInfo.Settings and reads credentials and proxy values from it on every access, while each
 * constructor fixes its endpoint under the server's "api/" path. Static
 * convert_from_server_response methods turn an APIResponseBean's result XML into lists of plain
 * result objects such as TaiyakuInfo or RuijibunInfo. Machine-translation engines come from a TSV
 * string in the settings, or from a built-in default table, and get_all_veldevik_info turns the
 * enabled rows for one language pair into request beans. Comparers order engines, similar
 * sentences, ranges and combo items.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Microsoft.VisualBasic.CompilerServices;
using System.Text.RegularExpressions;
using System.Xml;
using Microsoft.VisualBasic;
namespace RentaZo.TexTraMT
{
	public static class ModuleBean
	{
		/// <summary>
		/// Maps each MatchType to the word SearchTaiyakuInfo.match_type reports; Perfect becomes
		/// "full", the others keep their own name. A MatchType value missing from this table makes
		/// the dictionary indexer throw KeyNotFoundException.
		/// </summary>
		private static Dictionary<ModuleBean.MatchType, string> _table_match_type = new Dictionary<ModuleBean.MatchType, string>
		{
			{ ModuleBean.MatchType.Perfect, "full" },
			{ ModuleBean.MatchType.forward, "forward" },
			{ ModuleBean.MatchType.backward, "backward" },
			{ ModuleBean.MatchType.@partial, "partial" }
		};

		// === 座標クラス
		public class PointDbl
		{
			//--------------------------------------
			// private プロパティとメソッド
			//--------------------------------------
			private double _x;
			private double _y;
			//--------------------------------------
			// Public なプロパティとメソッド
			//--------------------------------------

			// コンストラクタ
			public PointDbl()
			{
			}

			// PointDbl型で初期化.
			public PointDbl(ModuleBean.PointDbl pd)
			{
				_x = pd.x;
				_y = pd.y;
			}

			// double型で初期化.
			public PointDbl(double x, double y)
			{
				_x = x;
				_y = y;
			}

			// string型で初期化.
			public PointDbl(string str_xy)
			{
				var pd = convert_from_string(str_xy);
				_x = pd.x;
				_y = pd.y;
			}

			/// <summary>
			/// Reports whether the string-taking constructor would succeed on this text. Any
			/// exception from the parse, such as a missing part or a non-integer part, gives false.
			/// </summary>
			public static bool tryParse(string str_xy)
			{
				try
				{
					convert_from_string(str_xy);
				}
				catch (Exception ex)
				{
					return false;
				}

				return true;
			}

			/// <summary>
			/// Splits on "," and converts parts 0 and 1 with Convert.ToInt32, so both must be
			/// integer strings. Text after a second comma is ignored, while fewer than two parts
			/// throws IndexOutOfRangeException.
			/// </summary>
			private static ModuleBean.PointDbl convert_from_string(string str_xy)
			{
				var pd = new ModuleBean.PointDbl();
				var strxy = Strings.Split(str_xy, ",", -1);
				pd.x = Convert.ToInt32(strxy[0]);
				pd.y = Convert.ToInt32(strxy[1]);
				return pd;
			}

			public double x
			{
				get
				{
					return _x;
				}

				set
				{
					_x = value;
				}
			}

			public double y
			{
				get
				{
					return _y;
				}

				set
				{
					_y = value;
				}
			}

			// 座標情報を Point構造体で返す.
			public Point toPoint()
			{
				// double.MinValue is treated as a marker and becomes int.MinValue. Any other value
				// is cast to int, which drops the fraction, so 2.9 gives 2 and -2.9 gives -2.
				var x_int = _x == double.MinValue ? int.MinValue : (int)_x;
				var y_int = _y == double.MinValue ? int.MinValue : (int)_y;
				var pt = new Point(x_int, y_int);
				return pt;
			}

			// 文字列として座標情報を返す.
			public string toString()
			{
				return _x.ToString() + "," + _y.ToString();
			}

			// 指定した座標までの距離を計算
			public double distanceTo(ModuleBean.PointDbl target)
			{
				// Euclidean distance; from (0,0) to (3,4) it is sqrt(9 + 16) = 5.
				return Math.Sqrt(Math.Pow(_x - target.x, 2d) + Math.Pow(_y - target.y, 2d));
			}

			// 座標を移動する
			public void offset(ModuleBean.PointDbl distance)
			{
				offset(distance.x, distance.y);
			}

			/// <summary>
			/// Moves this point in place by adding the deltas, so (1,2) offset by (3,-1) becomes
			/// (4,1).
			/// </summary>
			public void offset(double x, double y)
			{
				this.x += x;
				this.y += y;
			}
		}
		// === 四角情報クラス
		public class RectangleDbl
		{
			//--------------------------------------
			// メソッドと公開プロパティ
			//--------------------------------------

			public RectangleDbl()
			{
			}

			/// <summary>
			/// Copies both points into new PointDbl objects, so later changes to the caller's
			/// points do not move this rectangle.
			/// </summary>
			public RectangleDbl(ModuleBean.PointDbl location, ModuleBean.PointDbl size)
			{
				this.location = new ModuleBean.PointDbl(location.x, location.y);
				this.size = new ModuleBean.PointDbl(size.x, size.y);
			}

			/// <summary>座標情報で初期化</summary>
			public RectangleDbl(double x, double y, double width, double height)
			{
				location = new ModuleBean.PointDbl(x, y);
				size = new ModuleBean.PointDbl(width, height);
			}


			/// <summary>複数の座標情報から四角情報を求める</summary>
			public RectangleDbl(List<ModuleBean.PointDbl> points)
			{
				// Builds the bounding box of the points. For (1,5) and (4,2) the minimums are
				// (1,2) and the maximums are (4,5), which gives location (1,2) and size (3,3).
				// Each coordinate is cast to int when it is stored.
				var min_x = int.MaxValue;
				var max_x = int.MinValue;
				var min_y = int.MaxValue;
				var max_y = int.MinValue;

				foreach (var t in points)
				{
					min_x = t.x < min_x ? (int)t.x : min_x;
					max_x = t.x > max_x ? (int)t.x : max_x;
					min_y = t.y < min_y ? (int)t.y : min_y;
					max_y = t.y > max_y ? (int)t.y : max_y;
				}
				// 四角情報
				location = new ModuleBean.PointDbl(min_x, min_y);
				size = new ModuleBean.PointDbl(max_x - min_x, max_y - min_y);
			}


			/// <summary>
			/// Expects "x,y,width,height", the same order that ToString writes. Invalid text throws
			/// here, so call tryParse first when the input is unchecked.
			/// </summary>
			public RectangleDbl(string str_rect)
			{
				var rect = convert_from_string(str_rect);
				location = rect.location;
				size = rect.size;
			}

			/// <summary>
			/// Returns false instead of throwing when convert_from_string fails for any reason.
			/// </summary>
			public static bool tryParse(string str_rect)
			{
				try
				{
					convert_from_string(str_rect);
				}
				catch (Exception ex)
				{
					return false;
				}

				return true;
			}

			/// <summary>
			/// Each of the first four comma-separated parts goes through double.Parse, so fewer
			/// than four parts or a non-number throws. Parsing uses the current culture.
			/// </summary>
			private static ModuleBean.RectangleDbl convert_from_string(string str_rect)
			{
				var rects = Strings.Split(str_rect, ",", -1);
				var rect = new ModuleBean.RectangleDbl(double.Parse(rects[0]), double.Parse(rects[1]), double.Parse(rects[2]), double.Parse(rects[3]));
				return rect;
			}

			/// <summary>
			/// Holds the top-left corner. The parameterless constructor leaves it null, and left,
			/// top, right, bottom, expand and clone all dereference it.
			/// </summary>
			public ModuleBean.PointDbl location { get; set; }

			/// <summary>
			/// Holds the width in x and the height in y. Like location, it is null after the
			/// parameterless constructor.
			/// </summary>
			public ModuleBean.PointDbl size { get; set; }

			public double left
			{
				get
				{
					return location.x;
				}
			}

			public double top
			{
				get
				{
					return location.y;
				}
			}

			/// <summary>
			/// right and bottom are location plus size, so a rectangle at x 10 with width 5 has
			/// right 15.
			/// </summary>
			public double right
			{
				get
				{
					return location.x + size.x;
				}
			}

			public double bottom
			{
				get
				{
					return location.y + size.y;
				}
			}

			public double width
			{
				get
				{
					return size.x;
				}
			}

			public double height
			{
				get
				{
					return size.y;
				}
			}

			/// <summary>
			/// Casts each double to int, dropping fractions, so (1.7, 2.2, 3.9, 4.0) becomes (1, 2,
			/// 3, 4).
			/// </summary>
			public Rectangle toRectangle()
			{
				var rect = new Rectangle((int)location.x, (int)location.y, (int)size.x, (int)size.y);
				return rect;
			}

			/// <summary>指定した倍率で四角を伸縮する</summary>
			public void expand(double rate_x, double rate_y)
			{
				// Scales position and size in place by changing the existing PointDbl objects, so
				// anything else holding those same objects sees the change. For (10,20,30,40) with
				// rates 2 and 0.5 the result is (20,10,60,20).
				location.x = location.x * rate_x;
				location.y = location.y * rate_y;
				size.x = size.x * rate_x;
				size.y = size.y * rate_y;
			}


			/// <summary>
			/// Makes a deep copy with new PointDbl objects, so expand on the copy leaves the
			/// original unchanged.
			/// </summary>
			public ModuleBean.RectangleDbl clone()
			{
				var rect = new ModuleBean.RectangleDbl();
				rect.location = new ModuleBean.PointDbl(location);
				rect.size = new ModuleBean.PointDbl(size);

				return rect;
			}

		    /// <summary>
		    /// Writes "x,y,width,height", which the string constructor reads back.
		    /// </summary>
		    public override string ToString()
		    {
			    return location.x+","+location.y+","+size.x+","+size.y;
		    }
		}

		/// <summary>
		/// Base for objects that build an instance on request; create returns object, so callers
		/// cast the result.
		/// </summary>
		public abstract class Factory
		{
			public abstract object create();
		}

		/// <summary>
		/// Pairs an original text with its translation.
		/// </summary>
		public class TextInfo
		{
			public string text_org { get; set; }
			public string text_trans { get; set; }

			public TextInfo()
			{
			}
			
			public TextInfo(string text_org, string text_trans)
			{
				this.text_org = text_org;
				this.text_trans = text_trans;
			}
		}

		/// <summary>
		/// Base of every request bean. The constructor stores the settings reference, and name, key
		/// and the proxy members read from it on each get, so later changes to the settings show up
		/// in existing beans.
		/// </summary>
		public class ServerInfoBean
		{
			private readonly CommonInfo.Settings _settings;

			internal ServerInfoBean(CommonInfo.Settings settings)
			{
				_settings = settings;
			}

			/// <summary>
			/// Set only through set_api_url or a subclass, because the url setter is protected.
			/// </summary>
			private string _url;

			public string url
			{
				get { return _url; }
				protected set { _url = value; }
			}

			/// <summary>
			/// name and key come straight from API_USER and API_KEY in the settings.
			/// </summary>
			public string name
			{
				get
				{
					return _settings.API_USER;
				}
			}

			public string key
			{
				get
				{
					return _settings.API_KEY;
				}
			}

			/// <summary>
			/// Always "xml", matching the XML parsing in the convert_from_server_response methods.
			/// </summary>
			public string type
			{
				get
				{
					return "xml";
				}
			}

			public string proxy
			{
				get
				{
					return _settings.proxy;
				}
			}

			/// <summary>
			/// Returns -1 when the port setting does not parse as an int, which includes an empty
			/// string.
			/// </summary>
			public int proxy_port
			{
				get
				{
					int num;
					if (int.TryParse(_settings.proxy_port, out num))
					{
						return num;
					}
					return -1;
				}
			}

			public string proxy_url
			{
				get
				{
					// Example: host "host" with port "8080" gives "host:8080", and with an
					// unparsable port it gives just "host". The host is passed through
					// ModuleText.trim before the port is appended.
					var proxy_url =ModuleText.trim(proxy);
					// The port string is empty when the port is missing or invalid, so a set
					// proxy host then gets no ":" and no port.
					var proxy_port_url=proxy_port == -1 ? "" : proxy_port.ToString();
					if ( !string.IsNullOrWhiteSpace(proxy_url) && !string.IsNullOrWhiteSpace(proxy_port_url))
					{
						proxy_url = proxy_url + ":" + proxy_port_url;
					}
					return proxy_url;
				}
			}

			public string proxy_id
			{
				get
				{
					return _settings.proxy_id;
				}
			}

			public string proxy_password
			{
				get
				{
					return _settings.proxy_password;
				}
			}

			/// <summary>
			/// Builds the endpoint from the server URL, "api/", the given code and a trailing
			/// slash, so "split" gives the server URL followed by "api/split/".
			/// </summary>
			protected void set_api_url(string cd_api)
			{
				this._url = CommonInfo.get_server_url(_settings) + "api/" + cd_api + "/";
			}
		}

		/// <summary>
		/// Request bean for sentence splitting. The constructor fixes the endpoint at "split", and
		/// lang turns language into a code through ModuleConstants.get_lang_cd.
		/// </summary>
		public class SplitSentenceInfo : ServerInfoBean
		{
			public ModuleConstants.Language language = ModuleConstants.Language.none;

			//--------------------------------------
			// Public なプロパティとメソッド
			//--------------------------------------

			internal SplitSentenceInfo(CommonInfo.Settings settings) : base(settings)
			{
				this.set_api_url("split");
			}

			public string lang
			{
				get
				{
					return ModuleConstants.get_lang_cd(this.language);
				}
			}

			public string text { get; set; }

			/// <summary>
			/// Collects the inner text of each /result/text/item node in document order. When there
			/// are no items, list_text is an empty list rather than null.
			/// </summary>
			internal static ModuleBean.SplitSentenceResultInfo convert_from_server_response(ServerAccessor.APIResponseBean resp_bean)
			{
				var rsi = new ModuleBean.SplitSentenceResultInfo();
				var split = new List<string>();
				rsi.list_text = split;

				foreach (XmlElement xel in resp_bean.result.SelectNodes("/result/text/item"))
				{
					split.Add(xel.InnerText);
				}
				return rsi;
			}
		}

		public class SplitSentenceResultInfo
		{
			public List<string> list_text { get; set; }
		}

		public class VeldeVikInfo
		{
			// 翻訳結果の翻訳エンジン名
			public string server_name { get; set; }

			// 翻訳元の文章
			public string text_source { get; set; }

			// 翻訳結果の文章
			public string text_translated { get; set; }
		}

		/// <summary>
		/// Request bean for one machine-translation engine. Unlike the other beans, it gets its URL
		/// from the engine table through set_url instead of from set_api_url.
		/// </summary>
		public class GetVeldeVikInfo : ServerInfoBean
		{
			//--------------------------------------
			// 公開メソッドと公開プロパティ
			//--------------------------------------

			public string api_name;
			public ModuleConstants.Language lang_org;
			public ModuleConstants.Language lang_trs;

			/// <summary>
			/// Starts as "1"; clone does not copy it, so a clone keeps "1".
			/// </summary>
			public string split { get; set; } = "1";
			
			internal GetVeldeVikInfo(CommonInfo.Settings settings) : base(settings)
			{
			}

			/// <summary>
			/// Public wrapper around the protected url setter, used by get_all_veldevik_info and
			/// clone.
			/// </summary>
			public void set_url(string url)
			{
				this.url = url;
			}

			public string text { get; set; }

			/// <summary>
			/// Reads the source text from the raw response's /resultset/request/text and the
			/// translation from the result's /result/text. It labels the result with the engine
			/// name from the request bean. A missing node makes InnerText throw
			/// NullReferenceException.
			/// </summary>
			internal static ModuleBean.VeldeVikInfo convert_from_server_response(ServerAccessor.APIResponseBean resp_bean, ModuleBean.GetVeldeVikInfo search_bean, CommonInfo.Settings settings)
			{
				var ai = new ModuleBean.VeldeVikInfo();
				// The raw response text is parsed again because the request echo lives outside the
				// already-parsed result element.
				var doc = ModuleXML.create_XML_doc_from_xml_text(resp_bean.response, true);
				ai.server_name = search_bean.api_name;
				ai.text_source = doc.SelectSingleNode("/resultset/request/text").InnerText;
				ai.text_translated = resp_bean.result.SelectSingleNode("/result/text").InnerText;

				// When Trans_ch_char is on, cn targets go through convert_to_kantai and tw targets
				// through convert_to_hantai. Other targets, or the setting turned off, leave the
				// text as the server returned it.
				if (settings.Trans_ch_char)
				{
					if (search_bean.lang_trs == ModuleConstants.Language.cn)
					{
						ai.text_translated =ModuleText.convert_to_kantai(ai.text_translated);
					}
					if (search_bean.lang_trs == ModuleConstants.Language.tw)
					{
						ai.text_translated =ModuleText.convert_to_hantai(ai.text_translated);
					}
				}

				return ai;
			}

			/// <summary>
			/// Builds one request bean for each engine row that is enabled and whose direction
			/// matches exactly. A ja to en request does not pick up en to ja engines, and when
			/// nothing matches the list is empty.
			/// </summary>
			internal static List<ModuleBean.GetVeldeVikInfo> get_all_veldevik_info(string text, ModuleConstants.Language lang_org, ModuleConstants.Language lang_trans, CommonInfo.Settings settings)
			{
				var api_infs = ModuleBean.VeldeVikAPIInfo.get_veldevik_info(settings);
				var list = new List<ModuleBean.GetVeldeVikInfo>();

				foreach (ModuleBean.VeldeVikAPIInfo inf in api_infs)
				{
					// The bean is added to the list before its fields are set; this works because
					// the list holds a reference to the same object.
					if (inf.use && inf.lang_org == lang_org && inf.lang_trans == lang_trans)
					{
						var gi = new ModuleBean.GetVeldeVikInfo(settings);
						list.Add(gi);
						gi.set_url(inf.url);
						gi.text = text;
						gi.api_name = inf.name;
						gi.lang_org = lang_org;
						gi.lang_trs = lang_trans;
					}
				}
				return list;
			}

			/// <summary>
			/// Copies url, text, api_name and both languages into a new bean bound to the given
			/// settings.
			/// </summary>
			internal GetVeldeVikInfo clone(CommonInfo.Settings settings)
			{
				var new_info = new ModuleBean.GetVeldeVikInfo(settings);

				new_info.set_url(this.url);
				new_info.text = this.text;
				new_info.api_name = this.api_name;
				new_info.lang_org = this.lang_org;
				new_info.lang_trs = this.lang_trs;

				return new_info;
			}
		}
		
		/// <summary>
		/// One row of the engine table: an enabled flag, a display name, a source and target
		/// language, and the engine URL.
		/// </summary>
		public class VeldeVikAPIInfo
		{
			private readonly CommonInfo.Settings _settings;

			internal VeldeVikAPIInfo(CommonInfo.Settings settings)
			{
				_settings = settings;
			}

			public bool use { get; set; }

			public string name { get; set; }

			public ModuleConstants.Language lang_org { get; set; }

			public ModuleConstants.Language lang_trans { get; set; }

			public string url { get; set; }
			
			/// <summary>
			/// Parses the engine table from API_MT, one TSV row per engine, with columns in this
			/// order: enabled flag, name, source language number, target language number, URL. A
			/// row with fewer than five columns, or a language column that is not an integer,
			/// throws.
			/// </summary>
			internal static List<ModuleBean.VeldeVikAPIInfo> get_veldevik_info(CommonInfo.Settings commonInfoSettings, bool init = false)
			{
				var @string = commonInfoSettings.API_MT;
				// A blank API_MT, or init set to true, switches to the built-in defaults. The
				// settings value itself is not changed here.
				if (init || string.IsNullOrWhiteSpace(@string))
				{
					@string =init_settings(commonInfoSettings);
				}

				var all_list = ModuleText.get_tsv_unescaped(@string);
				var info_list = new List<ModuleBean.VeldeVikAPIInfo>();
				foreach (var translate_pair_row in all_list)
				{
					var url = translate_pair_row[4];
					var url_head = CommonInfo.get_server_url(commonInfoSettings)+"api/mt/";
					// Replaces everything up to and including the first "api/mt/" with the current
					// server's prefix, so stored rows follow a change of server. A URL without
					// "api/mt/" is kept as written.
					url = Regex.Replace(url, "^.*?api/mt/", url_head);
					var info_bean = new ModuleBean.VeldeVikAPIInfo(commonInfoSettings);
					info_list.Add(info_bean);
					// Only the exact string "1" enables a row; "true" or " 1" leave it disabled.
					info_bean.use = translate_pair_row[0] == "1";
					info_bean.name = translate_pair_row[1];
					// The numeric columns are cast straight to ModuleConstants.Language, so they
					// must hold the enum's integer values, as init_settings writes them.
					info_bean.lang_org = (ModuleConstants.Language) (int.Parse(translate_pair_row[2]));
					info_bean.lang_trans = (ModuleConstants.Language) (int.Parse(translate_pair_row[3]));
					info_bean.url = url;
				}
				return info_list;
			}

			/// <summary>
			/// Builds the default engine table, in which every row is enabled and the name comes
			/// from a localized resource string. The row order here is the order get_veldevik_info
			/// returns before any sorting.
			/// </summary>
			private static string init_settings(CommonInfo.Settings settings)
			{
				var list = new List<List<string>>();
					var url_head = CommonInfo.get_server_url(settings) + "api/mt/";
					
					// Builds one enabled row in the column order that get_veldevik_info reads.
					// The engine path is appended to the server's "api/mt/" with a trailing slash.
					void add_list(string mes,ModuleConstants.Language lang1, ModuleConstants.Language lang2, string url) => list.Add(new  List<string> { "1", mes, ((int) lang1).ToString(), ((int) lang2).ToString(), url_head+url+"/"});
					
					add_list(Properties.Resources.mes_0705, ModuleConstants.Language.ja, ModuleConstants.Language.en, "generalNT_ja_en");
					add_list(Properties.Resources.mes_0707, ModuleConstants.Language.en, ModuleConstants.Language.ja, "generalNT_en_ja");
					add_list(Properties.Resources.mes_0703, ModuleConstants.Language.ja, ModuleConstants.Language.cn, "generalNT_ja_zh-CN");
					add_list(Properties.Resources.mes_0701, ModuleConstants.Language.cn, ModuleConstants.Language.ja, "generalNT_zh-CN_ja");
					add_list(Properties.Resources.mes_0704, ModuleConstants.Language.ja, ModuleConstants.Language.tw, "generalNT_ja_zh-TW");
					add_list(Properties.Resources.mes_0702, ModuleConstants.Language.tw, ModuleConstants.Language.ja, "generalNT_zh-TW_ja");
					add_list(Properties.Resources.mes_0706, ModuleConstants.Language.ja, ModuleConstants.Language.ko, "generalNT_ja_ko");
					add_list(Properties.Resources.mes_0708, ModuleConstants.Language.ko, ModuleConstants.Language.ja, "generalNT_ko_ja");
					add_list(Properties.Resources.mes_0709, ModuleConstants.Language.ja, ModuleConstants.Language.fr, "generalNT_ja_fr");
					add_list(Properties.Resources.mes_0710, ModuleConstants.Language.fr, ModuleConstants.Language.ja, "generalNT_fr_ja");
					add_list(Properties.Resources.mes_0711, ModuleConstants.Language.ja, ModuleConstants.Language.de, "generalNT_ja_de");
					add_list(Properties.Resources.mes_0712, ModuleConstants.Language.de, ModuleConstants.Language.ja, "generalNT_de_ja");
					add_list(Properties.Resources.mes_0713, ModuleConstants.Language.ja, ModuleConstants.Language.id, "generalNT_ja_id");
					add_list(Properties.Resources.mes_0714, ModuleConstants.Language.id, ModuleConstants.Language.ja, "generalNT_id_ja");
					add_list(Properties.Resources.mes_0715, ModuleConstants.Language.ja, ModuleConstants.Language.tl, "voicetraNT_ja_fp");
					add_list(Properties.Resources.mes_0716, ModuleConstants.Language.tl, ModuleConstants.Language.ja, "voicetraNT_fp_ja");
					add_list(Properties.Resources.mes_0717, ModuleConstants.Language.ja, ModuleConstants.Language.es, "generalNT_ja_es");
					add_list(Properties.Resources.mes_0718, ModuleConstants.Language.es, ModuleConstants.Language.ja, "generalNT_es_ja");
					add_list(Properties.Resources.mes_0719, ModuleConstants.Language.ja, ModuleConstants.Language.vi, "generalNT_ja_vi");
					add_list(Properties.Resources.mes_0720, ModuleConstants.Language.vi, ModuleConstants.Language.ja, "generalNT_vi_ja");
					add_list(Properties.Resources.mes_0721, ModuleConstants.Language.ja, ModuleConstants.Language.my, "generalNT_ja_my");
					add_list(Properties.Resources.mes_0722, ModuleConstants.Language.my, ModuleConstants.Language.ja, "generalNT_my_ja");
					add_list(Properties.Resources.mes_0723, ModuleConstants.Language.ja, ModuleConstants.Language.th, "generalNT_ja_th");
					add_list(Properties.Resources.mes_0725, ModuleConstants.Language.ja, ModuleConstants.Language.pt_br, "voicetraNT_ja_pt-BR");
					add_list(Properties.Resources.mes_0726, ModuleConstants.Language.pt_br, ModuleConstants.Language.ja, "voicetraNT_pt-BR_ja");
					add_list(Properties.Resources.mes_0755, ModuleConstants.Language.ja, ModuleConstants.Language.km, "generalNT_ja_km");
					add_list(Properties.Resources.mes_0756, ModuleConstants.Language.km, ModuleConstants.Language.ja, "generalNT_km_ja");
					add_list(Properties.Resources.mes_0757, ModuleConstants.Language.ja, ModuleConstants.Language.mn, "generalNT_ja_mn");
					add_list(Properties.Resources.mes_0758, ModuleConstants.Language.mn, ModuleConstants.Language.ja, "generalNT_mn_ja");
					add_list(Properties.Resources.mes_0759, ModuleConstants.Language.ja, ModuleConstants.Language.ne, "generalNT_ja_ne");
					add_list(Properties.Resources.mes_0760, ModuleConstants.Language.ne, ModuleConstants.Language.ja, "generalNT_ne_ja");
					add_list(Properties.Resources.mes_0727, ModuleConstants.Language.en, ModuleConstants.Language.fr, "generalNT_en_fr");
					add_list(Properties.Resources.mes_0728, ModuleConstants.Language.fr, ModuleConstants.Language.en, "generalNT_fr_en");
					add_list(Properties.Resources.mes_0729, ModuleConstants.Language.en, ModuleConstants.Language.de, "generalNT_en_de");
					add_list(Properties.Resources.mes_0730, ModuleConstants.Language.de, ModuleConstants.Language.en, "generalNT_de_en");
					add_list(Properties.Resources.mes_0731, ModuleConstants.Language.en, ModuleConstants.Language.id, "generalNT_en_id");
					add_list(Properties.Resources.mes_0732, ModuleConstants.Language.id, ModuleConstants.Language.en, "generalNT_id_en");
					add_list(Properties.Resources.mes_0733, ModuleConstants.Language.en, ModuleConstants.Language.es, "generalNT_en_es");
					add_list(Properties.Resources.mes_0734, ModuleConstants.Language.es, ModuleConstants.Language.en, "generalNT_es_en");
					add_list(Properties.Resources.mes_0735, ModuleConstants.Language.en, ModuleConstants.Language.vi, "generalNT_en_vi");
					add_list(Properties.Resources.mes_0736, ModuleConstants.Language.vi, ModuleConstants.Language.en, "generalNT_vi_en");
					add_list(Properties.Resources.mes_0737, ModuleConstants.Language.en, ModuleConstants.Language.my, "generalNT_en_my");
					add_list(Properties.Resources.mes_0738, ModuleConstants.Language.my, ModuleConstants.Language.en, "generalNT_my_en");
					add_list(Properties.Resources.mes_0739, ModuleConstants.Language.en, ModuleConstants.Language.th, "generalNT_en_th");
					add_list(Properties.Resources.mes_0741, ModuleConstants.Language.en, ModuleConstants.Language.pt, "generalNT_en_pt");
					add_list(Properties.Resources.mes_0742, ModuleConstants.Language.pt, ModuleConstants.Language.en, "generalNT_pt_en");
					add_list(Properties.Resources.mes_0749, ModuleConstants.Language.en, ModuleConstants.Language.ar, "generalNT_en_ar");
					add_list(Properties.Resources.mes_0750, ModuleConstants.Language.ar, ModuleConstants.Language.en, "generalNT_ar_en");
					add_list(Properties.Resources.mes_0751, ModuleConstants.Language.en, ModuleConstants.Language.it, "generalNT_en_it");
					add_list(Properties.Resources.mes_0752, ModuleConstants.Language.it, ModuleConstants.Language.en, "generalNT_it_en");
					add_list(Properties.Resources.mes_0753, ModuleConstants.Language.en, ModuleConstants.Language.ru, "generalNT_en_ru");
					add_list(Properties.Resources.mes_0754, ModuleConstants.Language.ru, ModuleConstants.Language.en, "generalNT_ru_en");
					add_list(Properties.Resources.mes_0761, ModuleConstants.Language.en, ModuleConstants.Language.km, "generalNT_en_km");
					add_list(Properties.Resources.mes_0762, ModuleConstants.Language.km, ModuleConstants.Language.en, "generalNT_km_en");
					add_list(Properties.Resources.mes_0763, ModuleConstants.Language.en, ModuleConstants.Language.mn, "generalNT_en_mn");
					add_list(Properties.Resources.mes_0764, ModuleConstants.Language.mn, ModuleConstants.Language.en, "generalNT_mn_en");
					add_list(Properties.Resources.mes_0765, ModuleConstants.Language.en, ModuleConstants.Language.ne, "generalNT_en_ne");
					add_list(Properties.Resources.mes_0766, ModuleConstants.Language.ne, ModuleConstants.Language.en, "generalNT_ne_en");
					add_list(Properties.Resources.mes_0743, ModuleConstants.Language.fr, ModuleConstants.Language.my, "voicetraNT_fr_my");
					add_list(Properties.Resources.mes_0744, ModuleConstants.Language.my, ModuleConstants.Language.fr, "voicetraNT_my_fr");
					add_list(Properties.Resources.mes_0745, ModuleConstants.Language.cn, ModuleConstants.Language.ko, "voicetraNT_zh-CN_ko");
					add_list(Properties.Resources.mes_0746, ModuleConstants.Language.ko, ModuleConstants.Language.cn, "voicetraNT_ko_zh-CN");
					add_list(Properties.Resources.mes_0747, ModuleConstants.Language.tw, ModuleConstants.Language.ko, "voicetraNT_zh-TW_ko");
					add_list(Properties.Resources.mes_0748, ModuleConstants.Language.ko, ModuleConstants.Language.tw, "voicetraNT_ko_zh-TW");

					// The rows are written as TSV so that they can be stored in the same settings
					// string that get_veldevik_info parses.
					return ModuleText.create_TSV(list, false);
			}
		}

		//'########################################
		//'コンボの並び替え
		//'########################################
		public class GridInfoMTComparer : IComparer<ModuleBean.VeldeVikAPIInfo>
		{
			/// <summary>
			/// _lang1 and _lang2 are the pair the user selected; engines for that pair sort to the
			/// top.
			/// </summary>
			private ModuleConstants.Language _lang1;
			private ModuleConstants.Language _lang2;

			public GridInfoMTComparer(ModuleConstants.Language lang1, ModuleConstants.Language lang2)
			{
				_lang1 = lang1;
				_lang2 = lang2;
			}

			/// <summary>
			/// Orders engines in four tiers. Engines with the same direction are ordered by name;
			/// next comes lang1 to lang2, then lang2 to lang1, then same-source engines by target
			/// enum value, with sources equal to lang1 first; everything else is ordered by source
			/// enum value. With ja and en selected, ja-en comes first, then en-ja, then ja to other
			/// languages.
			/// </summary>
			public int Compare(ModuleBean.VeldeVikAPIInfo dic1, ModuleBean.VeldeVikAPIInfo dic2)
			{
				var dic1_org = dic1.lang_org;
				var dic1_trs = dic1.lang_trans;
				var dic2_org = dic2.lang_org;
				var dic2_trs = dic2.lang_trans;

				//同じ言語の場合は、辞書名で並び変え
				if (dic1_org == dic2_org && dic1_trs == dic2_trs)
				{
					// Uses string.CompareTo, which is culture-sensitive; a null name on dic1
					// throws.
					return dic1.name.CompareTo(dic2.name);
				}

				//翻訳方向で整理
				if (dic1_org == _lang1 && dic1_trs == _lang2)
				{
					return -1;
				}
				if (dic2_org == _lang1 && dic2_trs == _lang2)
				{
					return 1;
				}
				if (dic1_org == _lang2 && dic1_trs == _lang1)
				{
					return -1;
				}
				if (dic2_org == _lang2 && dic2_trs == _lang1)
				{
					return 1;
				}

				//原文言語で整理
				if (dic1_org == dic2_org)
				{
					// Language enum values are subtracted to give the sign, so a lower target
					// value sorts first.
					return dic1_trs - dic2_trs;
				}
				if (dic1_org == _lang1)
				{
					return -1;
				}
				// Neither source is lang1 here, so the engines fall back to source enum order.
				if (dic2_org == _lang1)
				{
					return 1;
				}

				//原文言語で整理
				return dic1_org - dic2_org;
			}
		}

		/// <summary>
		/// One bilingual dictionary entry as listed by the server.
		/// </summary>
		public class TaiyakuDicInfo
		{
			public string id { get; set; }
			public string name { get; set; }
			public ModuleConstants.Language source_language { get; set; }
			public ModuleConstants.Language target_language { get; set; }

			public TaiyakuDicInfo()
			{
			}
		}

		/// <summary>
		/// Request bean for listing bilingual dictionaries at "list/bilingual"; lang_s and lang_t
		/// expose the two languages as codes.
		/// </summary>
		public class SearchTaiyakuDicInfo : ServerInfoBean
		{
			internal SearchTaiyakuDicInfo(CommonInfo.Settings settings) : base (settings)
			{
				this.set_api_url("list/bilingual");
			}

			public ModuleConstants.Language language_source { get; set; }
			public ModuleConstants.Language language_target { get; set; }

			//--------------------------------------
			// Public なプロパティとメソッド
			//--------------------------------------
			
			public string lang_s
			{
				get
				{
					return ModuleConstants.get_lang_cd(this.language_source);
				}
			}

			public string lang_t
			{
				get
				{
					return ModuleConstants.get_lang_cd(this.language_target);
				}
			}

			/// <summary>
			/// Reads id, name, source_language and target_language from each /result/list/item. The
			/// two language codes are mapped back to the enum with get_language_from_cd, and a
			/// missing child node throws NullReferenceException.
			/// </summary>
			internal static List<ModuleBean.TaiyakuDicInfo> convert_from_server_response(ServerAccessor.APIResponseBean resp_bean)
			{
				var list = new List<ModuleBean.TaiyakuDicInfo>();
				foreach (XmlElement xel in resp_bean.result.SelectNodes("/result/list/item"))
				{
					var inf = new ModuleBean.TaiyakuDicInfo();
					list.Add(inf);
					inf.id = xel.SelectSingleNode("id").InnerText;
					inf.name = xel.SelectSingleNode("name").InnerText;
					inf.source_language = ModuleConstants.get_language_from_cd(xel.SelectSingleNode("source_language").InnerText);
					inf.target_language = ModuleConstants.get_language_from_cd(xel.SelectSingleNode("target_language").InnerText);
				}
				return list;
			}
		}
		/// <summary>対訳文の情報を扱うクラス</summary>
		public class TaiyakuInfo
		{
			/// <summary>
			/// One bilingual sentence pair; pid identifies the entry it belongs to.
			/// </summary>
			public string pid { get; set; }
			public string dic_name { get; set; }
			public string source { get; set; }
			public string target { get; set; }
		}

		// ========== 類似文のクラス
		/// <summary>類似文の検索情報を扱うクラス</summary>
		public class SearchRuijibunInfo : ServerInfoBean
		{
			/// <summary>
			/// Request bean for similar-sentence search at "sim".
			/// </summary>
			internal SearchRuijibunInfo(CommonInfo.Settings settings) : base(settings)
			{
				this.set_api_url("sim");
			}

			public string text { get; set; }
			public string pid { get; set; }
			public string rid { get; set; }
			/// <summary>
			/// Score as an integer percentage; score exposes it as a fraction, so 85 reads as
			/// "0.85" in the current culture's format.
			/// </summary>
			public int score_int { get; set; }

			public string score
			{
				get
				{
					return (System.Convert.ToDouble(score_int) / 100d).ToString();
				}
			}

			/// <summary>
			/// Builds one RuijibunInfo per /result/sim/item. Each item's score fraction is turned
			/// into a rounded percentage, so "0.874" becomes 87. When get_match_pos is true, it
			/// also records which runs of the item's source text match the request text.
			/// </summary>
			internal static List<ModuleBean.RuijibunInfo> convert_from_server_response(ServerAccessor.APIResponseBean resp_bean, bool get_match_pos)
			{
				var list = new List<ModuleBean.RuijibunInfo>();
				foreach (XmlElement mo in resp_bean.result.SelectNodes("/result/sim/item"))
				{
					var inf = new ModuleBean.RuijibunInfo();
					list.Add(inf);
					inf.id_dic = mo.SelectSingleNode("dict").InnerText;
					inf.text_source = mo.SelectSingleNode("source").InnerText;
					inf.text_target = mo.SelectSingleNode("target").InnerText;
					inf.score = (int) Math.Round(System.Convert.ToDouble(mo.SelectSingleNode("score").InnerText) * 100d);
					List<Point> poss = null;
					// The request text is parsed from the raw response for every item, so each
					// item is compared against the same echoed request text.
					var doc = ModuleXML.create_XML_doc_from_xml_text(resp_bean.response, true);
					var text = doc.SelectSingleNode("/resultset/request/text").InnerText;

					if (get_match_pos)
					{
						// ModuleText.get_match_rate fills poss by reference; this code reads the X
						// of each point as a position within the source text.
						ModuleText.get_match_rate(inf.text_source, text, ref poss, 0, 0, 0);
						if (!ModuleUtils.is_empty(poss))
						{
							// Starts with a placeholder at index -2 so that the first position can
							// never extend it; the placeholder is removed after the loop.
							var rng = new ModuleBean.Range(-2, 0);
							foreach (var pos in poss)
							{
								// A position right after the current run extends it; any other
								// position closes the run and starts a new one of length 1. For X
								// values 3,4,5,9 the run list becomes (-2,0),(3,3), and after the
								// loop it is (3,3),(9,1).
								if (pos.X == rng.index + rng.length)
								{
									rng.length += 1;
								}
								else
								{
									inf.range_match.Add(rng);
									rng = new ModuleBean.Range(pos.X, 1);
								}
							}
							// Drops the placeholder, then adds the last open run, which the loop
							// never adds itself.
							inf.range_match.RemoveAt(0);
							inf.range_match.Add(rng);
						}
					}
				}

				return list;
			}
		}
		
		public class RuijibunInfo
		{
			internal class RuijiComparer : IComparer<RuijibunInfo>
			{
				/// <summary>
				/// Subtracts x from y so that higher scores come first: 90 against 80 returns -10
				/// and puts 90 before 80.
				/// </summary>
				public int Compare(RuijibunInfo x, RuijibunInfo y)
				{
					return y.score - x.score;
				}
			}
			
			public string text_source { get; set; }
			public string text_target { get; set; }
			public int score { get; set; }
			public string id_dic { get; set; }
			public string dic_name { get; set; }
			/// <summary>
			/// Starts as an empty list, so callers and deserialize can add to it without a null
			/// check.
			/// </summary>
			public List<ModuleBean.Range> range_match { get; set; } = new List<ModuleBean.Range>();

			/// <summary>
			/// Writes an element named after the runtime type, with text_source, text_target, the
			/// score and the ranges. Ranges are stored as "index-length" joined by commas, so
			/// (3,3),(9,1) becomes "3-3,9-1". id_dic and dic_name are not written.
			/// </summary>
			public XmlElement serialize(XmlDocument xdoc)
			{
				var root = xdoc.CreateElement(this.GetType().Name);
				var ranges = new List<string>();

				foreach (var t in this.range_match)
				{
					ranges.Add(t.index + "-" + t.length);
				}

				//配列型の情報は、xmlにすることができない
				//カンマ区切りの文字列に変換
				root.SetAttribute("match_range", string.Join(",", ranges));

				var text_org = xdoc.CreateElement("TextOrg");
				root.AppendChild(text_org);
				text_org.InnerText = this.text_source;

				var text_trans = xdoc.CreateElement("TextTrans");
				root.AppendChild(text_trans);
				text_trans.InnerText = this.text_target;

				root.SetAttribute("score", this.score.ToString());
				return root;
			}

			/// <summary>
			/// Reverses serialize. It reads the first TextOrg and TextTrans children, splits
			/// match_range on "," and then on "-", and parses the score. A missing child throws
			/// NullReferenceException, and a missing score attribute reads as an empty string,
			/// which int.Parse rejects.
			/// </summary>
			public static ModuleBean.RuijibunInfo deserialize(XmlElement root)
			{
				var dict = new ModuleBean.RuijibunInfo();
				dict.text_source = root.GetElementsByTagName("TextOrg")[0].InnerText;
				dict.text_target = root.GetElementsByTagName("TextTrans")[0].InnerText;

				var ranges = root.GetAttribute("match_range");
				// An empty or whitespace match_range, as serialize writes for no ranges, leaves
				// range_match empty.
				if (!string.IsNullOrWhiteSpace(ranges))
				{
					var rng_s = Strings.Split(ranges, ",", -1);
					foreach (string rng in rng_s)
					{
						var rngs = Strings.Split(rng, "-", -1);
						dict.range_match.Add(new ModuleBean.Range(System.Convert.ToInt32(rngs[0]), System.Convert.ToInt32(rngs[1])));
					}
				}

				dict.score = int.Parse(root.GetAttribute("score"));

				return dict;
			}
		}

		/// <summary>対訳文の検索情報を扱うクラス</summary>
		public class SearchTaiyakuInfo : ServerInfoBean
		{
			/// <summary>
			/// The match type defaults to partial until match_type_value is set; the property is
			/// write-only, and match_type reports the mapped word.
			/// </summary>
			private ModuleBean.MatchType _match_type_value = ModuleBean.MatchType.@partial;

			internal SearchTaiyakuInfo(CommonInfo.Settings settings) : base (settings)
			{
				this.set_api_url("search/bilingual");
			}

			public string text { get; set; }
			
			public ModuleBean.MatchType match_type_value { set { _match_type_value = value; } }

			public string match_type
			{
				get
				{
					return _table_match_type[_match_type_value];
				}
			}

			public string pid { get; set; }

			/// <summary>
			/// Reads pid, source and target from each /result/bilingual/item; dic_name is left
			/// unset.
			/// </summary>
			internal static List<ModuleBean.TaiyakuInfo> convert_from_server_response(ServerAccessor.APIResponseBean resp_bean)
			{
				var list = new List<ModuleBean.TaiyakuInfo>();
				foreach (XmlElement mo in resp_bean.result.SelectNodes("/result/bilingual/item"))
				{
					var inf = new ModuleBean.TaiyakuInfo();
					list.Add(inf);
					inf.pid = mo.SelectSingleNode("pid").InnerText;
					inf.source = mo.SelectSingleNode("source").InnerText;
					inf.target = mo.SelectSingleNode("target").InnerText;
				}
				return list;
			}
		}
		// =========== 対訳文登録用のクラス
		public class RegistTaiyaku : ServerInfoBean
		{
			/// <summary>
			/// Request bean for registering one sentence pair at "register/bilingual"; pid, text_s
			/// and text_t hold the entry and the two texts.
			/// </summary>
			internal RegistTaiyaku(CommonInfo.Settings settings) : base (settings)
			{
				this.set_api_url("register/bilingual");
			}

			public string pid { get; set; }
			public string text_s { get; set; }
			public string text_t { get; set; }
		}
		
		// =========== クラス情報
		/// <summary>ComboBox用のアイテム情報を扱うクラス</summary>
		public class ComboItem
		{
			/// <summary>
			/// The parameterless constructor leaves id and text null; ToString then returns null.
			/// </summary>
			public ComboItem()
			{
			}

			public ComboItem(object id, string text) : this()
			{
				this.id = id;
				this.text = text;
			}

			/// <summary>
			/// A ComboBox shows the result of ToString, so the list shows text while id holds
			/// whatever value the caller attached.
			/// </summary>
			public override string ToString()
			{
				return text;
			}

			public object id { get; set; }
			public string text { get; set; }

			// ============ 公開クラス
			public class TextComparer : IComparer<ModuleBean.ComboItem>
			{
				public int Compare(ModuleBean.ComboItem item1, ModuleBean.ComboItem item2)
				{
					// Culture-sensitive comparison of the display text; a null text on item1
					// throws.
					return item1.text.CompareTo(item2.text);
				}
			}
		}

		/// <summary>一致箇所を扱うクラスです</summary>
		public class Range
		{
			/// <summary>
			/// Orders ranges by index and then by length, each ascending unless its flag is false.
			/// </summary>
			internal class RangeComparer : IComparer<ModuleBean.Range>
			{
				private bool _sort_index_asc = true;
				private bool _sort_length_asc = true;

				public RangeComparer(bool sort_index_asc = true, bool sort_length_asc = true)
				{
					_sort_index_asc = sort_index_asc;
					_sort_length_asc = sort_length_asc;
				}

				/// <summary>
				/// Example: index 2 against 5 gives -3 in ascending order and 3 in descending
				/// order. Length is compared only when the indexes are equal.
				/// </summary>
				public int Compare(ModuleBean.Range x, ModuleBean.Range y)
				{
					// Indexでソート
					if (y.index != x.index)
					{
						if (!_sort_index_asc)
							return -1 * (x.index - y.index);

						return x.index - y.index;
					}

					// Lengthでソート
					if (!_sort_length_asc)
						return -1 * (x.length - y.length);

					return x.length - y.length;
				}
			}
			//--------------------------------------
			// Public なプロパティとメソッド
			//--------------------------------------
			public Range()
			{
			}

			/// <summary>
			/// Expects "index,length", the same form ToString writes; fewer than two parts or a
			/// non-integer throws.
			/// </summary>
			public Range(string @params)
			{
				var rng = Strings.Split(@params, ",", -1);
				index = int.Parse(rng[0]);
				length = int.Parse(rng[1]);
			}

			public Range(int index, int length) : this()
			{
				this.index = index;
				this.length = length;
			}

			public int index { get; set; }

			public int length { get; set; }

			/// <summary>
			/// Exclusive end, so Range(3,3) covers 3, 4 and 5 and its index_end is 6.
			/// </summary>
			public int index_end
			{
				get
				{
					return this.index + this.length;
				}
			}

			public string ToString()
			{
				return System.Convert.ToString(index) + "," + System.Convert.ToString(length);
			}

			/// <summary>
			/// Value equality on index and length; null gives false instead of throwing.
			/// </summary>
			public bool equals(ModuleBean.Range rng)
			{
				if (rng is null)
				{
					return false;
				}

				return rng.index == this.index && rng.length == this.length;
			}

			public bool contains(int index)
			{
				// True for positions index through index+length-1, so Range(3,3) contains 5 but
				// not 6; with length 0 it contains nothing.
				return this.index <= index && !(index > this.index + length - 1);
			}

			public bool contains(ModuleBean.Range rng)
			{
				// True when rng lies entirely inside this range; Range(3,3) contains Range(4,2)
				// but not Range(4,3), which ends at 7.
				return rng.index >= this.index && !(rng.index + rng.length > this.index + length);
			}
		}

		/// <summary>
		/// The integer values matter only through _table_match_type, which maps each member to its
		/// request word.
		/// </summary>
		public enum MatchType
		{
			Perfect = 0,
			forward = 1,
			backward = 2,
			@partial = 3
		}
	}
}
