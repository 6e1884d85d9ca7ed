/*
 * Defines 56 filter kinds as a protobuf contract enum; no member sets a value, so each is numbered
 * by its position, and that number is what goes on the wire.
 */
using ProtoBuf;

namespace RentaZo.Server.Api.DocConverters.Model.Common
{
	[ProtoContract]
	public enum FilterTypes
	{
		/// <summary>
		/// Numbering starts here at 0 and ends with Zip at 55; for example Html, the ninth member,
		/// is 8.
		/// </summary>
		[ProtoEnum] AuthorIT,
		[ProtoEnum] BinaryResource,
		[ProtoEnum] Chained,
        [ProtoEnum] Composite,
		[ProtoEnum] Dita,
		[ProtoEnum] Docx,
		[ProtoEnum] Excel2003Xml,
		[ProtoEnum] FreeMind,
		[ProtoEnum] Html,
		[ProtoEnum] Idml,
		[ProtoEnum] Images,
		[ProtoEnum] Inx,
		[ProtoEnum] JavaProperties,
		[ProtoEnum] Json,
		[ProtoEnum] Markdown,
		[ProtoEnum] MicrosoftVisioCharts,
		[ProtoEnum] Mif,
		[ProtoEnum] Mif2,
		[ProtoEnum] MSExcel,
		[ProtoEnum] Msg,
		[ProtoEnum] MSHelpWorkshop,
		[ProtoEnum] MSPowerPoint,
		[ProtoEnum] MSWord,
		[ProtoEnum] MuLiDelimited,
		[ProtoEnum] MuLiXml,
		[ProtoEnum] MXliff,
		[ProtoEnum] Odt,
		[ProtoEnum] PdfPlainText,
		[ProtoEnum] PlainText,
		[ProtoEnum] Po,
		[ProtoEnum] Pptx,
		[ProtoEnum] Psd,
		[ProtoEnum] Regex,
		[ProtoEnum] RegexText,
		[ProtoEnum] ResxFlood,
		[ProtoEnum] ScalableVectorGraphics,
		[ProtoEnum] SdlXliff,
		[ProtoEnum] Srt,
		[ProtoEnum] StarTransit,
		[ProtoEnum] Tmx,
		[ProtoEnum] TradosBilingualDocRtf,
		[ProtoEnum] Ttx2,
		[ProtoEnum] Txml,
		[ProtoEnum] Typo3,
		[ProtoEnum] Visio,
		[ProtoEnum] WorldServerSdlXliff,
		[ProtoEnum] WorldServerXliff,
		[ProtoEnum] WpmlXliff,
		[ProtoEnum] Xliff,
		[ProtoEnum] Xliff2,
		[ProtoEnum] XliffDoc,
		[ProtoEnum] Xlsx,
		[ProtoEnum] Xml,
		[ProtoEnum] XmlFlood,
		[ProtoEnum] Yaml,
		/// <summary>
		/// Members are in alphabetical order, so inserting one mid-list shifts the number of every
		/// later member, while adding after Zip leaves existing numbers unchanged.
		/// </summary>
		[ProtoEnum] Zip
	}
}
