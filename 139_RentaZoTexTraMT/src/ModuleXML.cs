/*
 * Loads, parses and formats XML documents, and copies an object's public properties to and from
 * child elements by reflection. get_property_elements writes one element per property whose type
 * declares its own ToString, and set_property_elements reads such elements back through
 * Convert.ChangeType; serialize_bean wraps the first in a named element. save_my_setup and
 * load_my_setup store only the properties listed in _items_setup, as "value" attributes under a
 * TexTraTradosSetup root, and loading ends by calling settings.Save(). Load and parse failures
 * show a message box and return null instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml;
using Settings = RentaZo.TexTraMT.CommonInfo.Settings;
using Microsoft.VisualBasic;

namespace RentaZo.TexTraMT
{
    static class ModuleXML
    {
        /// <summary>
        /// Whitelist of Settings property names written by save_my_setup and accepted by
        /// load_my_setup; other properties are ignored in both directions.
        /// </summary>
        private static List<string> _items_setup = new List<string>
        {
            "API_MT"
        };

        private const string TAG_HISTORIES = "histories", TAG_SVG = "svg";

        public static XmlDocument load(string xml_path, bool ignore_error = false)
        {
            // xml ファイルを new で大量に使うと OutOfMemoryException が起きるようだ。
            // 対処として、読み込み前にガーベッジコレクションを働かせ、例外を受けたらメッセージを出す。
            try
            {
                GC.Collect();
                XmlDocument xml_doc = new XmlDocument();
                xml_doc.Load(xml_path);
                return xml_doc;
            }
            catch (OutOfMemoryException)
            {
                if (!ignore_error)
                    _ = Interaction.MsgBox(ModuleUtils.get_message(1101) + "\r\n\r\n" + xml_path, MsgBoxStyle.Critical);
            }
            catch (Exception)
            {
                if (!ignore_error)
                    _ = Interaction.MsgBox(ModuleUtils.get_message(1102) + "\r\n\r\n" + xml_path, MsgBoxStyle.Critical);
            }
            // Reached only after a caught exception, and ignore_error suppresses only the boxes,
            // so callers must check for null.
            return null;
        }

        public static XmlDocument try_loading(string xml_path)
        {
            try
            {
                // load already catches exceptions and returns null, so this also returns null on
                // failure, with load's message boxes shown.
                return load(xml_path);
            }
            catch
            {
                return null;
            }
        }


        public static string format_xml(XmlElement xml_elm)
        {
            using (var sw = new System.IO.StringWriter())
            {
                using (var xw = new XmlTextWriter(sw))
                {
                    // Only the element and its descendants are written, indented by four spaces,
                    // with no XML declaration; closing the writer before ToString puts all text in
                    // the StringWriter.
                    xw.Formatting = System.Xml.Formatting.Indented;
                    xw.Indentation = 4;
                    xml_elm.WriteTo(xw);
                    xw.Flush();
                    xw.Close();
                    return sw.ToString();
                }
            }
        }

        /// <summary>
        /// Appends to root one child per public property of bean, named after the property, with
        /// the value's ToString as its text; a null value gives empty text. A property whose type
        /// does not declare ToString itself, such as a class that inherits object's version, gets
        /// no element. Elements come from root's owner document, so root must belong to one.
        /// </summary>
        public static void get_property_elements(XmlElement root, object bean)
        {
            var doc = root.OwnerDocument;
            foreach (var property in bean.GetType().GetProperties())
            {
                var elm = doc.CreateElement(property.Name);

                // 値を文字列化できるかどうかチェック
                bool convert_flag = false;
                var type = property.PropertyType;
                object value = property.GetValue(bean);

                // typeがEnumだったら、キャスト時に例外発生回避のために、型を取得し直す
                if (type.BaseType.Equals(typeof(Enum)))
                {
                    value = Enum.Format(type, value, "d");
                    type = Enum.GetUnderlyingType(type);
                }

                // ToString メソッドのオーバーライド有無でチェック
                foreach (var method in type.GetMethods())
                {
                    // Type names are compared rather than types, so a ToString declared on the
                    // property type itself, as on string, int or bool, qualifies.
                    if (method.Name == "ToString" && type.Name == method.DeclaringType.Name) { convert_flag = true; break; }
                }
                if (convert_flag)
                {
                    root.AppendChild(elm);
                    string buff = value == null ? "" : value.ToString();
                    elm.InnerText = buff;
                }
            }
        }

        public static XmlElement serialize_bean(object bean, XmlDocument xdoc, string name = null)
        {
            var element = xdoc.CreateElement(name == null ? bean.GetType().Name : name);
            get_property_elements(element, bean);
            return element;
        }

        /// <summary>
        /// Reads back what get_property_elements writes: for each writable property whose type
        /// declares ToString, the text of the matching element is converted with Convert.ChangeType
        /// and assigned.
        /// </summary>
        public static void set_property_elements(XmlElement elm, object bean)
        {
            // element_xml から bean の各差分値を抽出する。
            // ToString メソッドが定義されていれば、bean の値を element_xml の値で上書きする。
            foreach (var property in bean.GetType().GetProperties())
            {
                if (property.CanWrite)
                {
                    // 値を文字列化できるかどうかチェック
                    XmlNodeList lst_elm = elm.GetElementsByTagName(property.Name);
                    // A missing element gives an empty string: a string property is then set to
                    // "", while a numeric or bool property fails conversion and keeps its value.
                    string buff = lst_elm.Count > 0 ? lst_elm[0].InnerText : "";
                    bool convert_flag = false;
                    var type = property.PropertyType;
                    // ToString メソッドのオーバーライド有無でチェック
                    foreach (var method in type.GetMethods())
                    {
                        if (method.Name == "ToString" && type.Name == method.DeclaringType.Name) { convert_flag = true; break; }
                    }
                    try
                    {
                        if (convert_flag)
                        {
                            // Convert.ChangeType uses the current culture, and any failure is
                            // swallowed below so one bad value does not stop the remaining
                            // properties.
                            property.SetValue(bean, Convert.ChangeType(buff, type), null);
                        }
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Parses XML text and returns null after showing message 1103 with the parser error;
        /// create_XML_doc_from_xml_text does the same but can skip the message.
        /// </summary>
        public static XmlDocument createXMLDocFromXmlText(string xml_text)
        {
            var xml_doc = new XmlDocument();
            try
            {
                xml_doc.LoadXml(xml_text);
            }
            catch (Exception ex)
            {
                _ = Interaction.MsgBox(ModuleUtils.get_message(1103) + "\r\n\r\n" + ex.Message, MsgBoxStyle.OkOnly);
                return null;
            }
            return xml_doc;
        }

        public static XmlDocument create_XML_doc_from_xml_text(string xml_text, bool show_message = true)
        {
            var xml_doc = new XmlDocument();
            try
            {
                xml_doc.LoadXml(xml_text);
            }
            catch (Exception ex)
            {
                if (show_message) _ = Interaction.MsgBox(ModuleUtils.get_message(1103) + "\r\n\r\n" + ex.Message, MsgBoxStyle.OkOnly);
                return null;
            }
            return xml_doc;
        }

        /// <summary>
        /// Builds a new document with root TexTraTradosSetup. For each property declared on the
        /// settings type itself (not inherited) whose name is in _items_setup, it adds a child
        /// element with the value's ToString in a "value" attribute. The file at path_save is
        /// overwritten.
        /// </summary>
        public static void save_my_setup(string path_save, Settings settings)
        {
            var doc = new XmlDocument();

            var setup = doc.CreateElement("TexTraTradosSetup");
            doc.AppendChild(setup);

            foreach (var pi in settings.GetType().GetProperties())
            {
                if (pi.DeclaringType == settings.GetType() && _items_setup.Contains(pi.Name))
                {
                    var val = pi.GetValue(settings, null).ToString();
                    var elm = doc.CreateElement(pi.Name);
                    setup.AppendChild(elm);
                    elm.SetAttribute("value", val);
                }
            }
            doc.Save(path_save);
        }

        public static void load_my_setup(string path_xml, Settings settings)
        {
            // load has already shown its own message box on failure, so a null result returns with
            // settings unchanged.
            var xdoc = load(path_xml);
            if (xdoc is null)
                return;

            try
            {
                // Uses the first TexTraTradosSetup element; when there is none, the next access
                // throws and the catch below shows mes_0406.
                var setup = (XmlElement)xdoc.GetElementsByTagName("TexTraTradosSetup")[0];
                var setting_type = settings.GetType();
                foreach (XmlElement child in setup.ChildNodes)
                {
                    if (_items_setup.Contains(child.Name))
                    {
                        // A child is applied only when its name is whitelisted and is a public
                        // property of the settings type; other children are skipped.
                        var pi = setting_type.GetProperty(child.Name);
                        if (pi != null)
                        {
                            var prop = child.GetAttribute("value");
                            int _;
                            // Dispatches on the property type's CLR name: "String" values are set
                            // directly, "Int32" values only when int.TryParse succeeds, and a type
                            // name with no case is skipped with continue.
                            switch (pi.PropertyType.Name.ToString())
                            {
                                case "String":
                                    {
                                        pi.SetValue(settings, prop, null);
                                        break;
                                    }
                                case "Int32":
                                    {
                                        if (int.TryParse(prop, out _))
                                            pi.SetValue(settings, _, null);

                                        break;
                                    }
                                case "bool":
                                    {
                                        if (bool.TryParse(prop, out bool _b))
                                            pi.SetValue(settings, _b, null);

                                        break;
                                    }

                                default:
                                    {
                                        continue;
                                    }
                            }
                        }
                    }
                }
                // Save runs only after every child has been processed without an exception.
                settings.Save();
            }
            catch (Exception ex)
            {
                _ = Interaction.MsgBox(Properties.Resources.mes_0406 + "\r\n\r\n" + ex.Message, MsgBoxStyle.Critical);
            }
        }
    }
}
