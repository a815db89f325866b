/*
 * Writes one worksheet of a SpreadsheetML workbook as indented UTF-8 XML through a single
 * XmlWriter, so rows reach the file in the order they are written. Callers must keep a strict
 * order: WriteStartDocument, WriteStartWorksheet, then WriteStartRow, cells and WriteEndRow for
 * each row, then WriteEndWorksheet, WriteEndDocument and Close. Each End method only closes the
 * innermost open elements, so a skipped or extra call misnests the output.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;

namespace CUSTOMER
{
    /// <summary>
    /// Writes a worksheet as an Excel XML spreadsheet (SpreadsheetML), which spreadsheets open.
    /// </summary>
    public class ExcelWriter : IDisposable
    {
        /// <summary>
        /// The one writer every method shares; it holds the output file from construction until
        /// Close or Dispose.
        /// </summary>
        readonly XmlWriter _writer;

        public ExcelWriter(string fileName)
        {
            // Creates or overwrites the file here; UTF8Encoding(false) leaves out the byte-order
            // mark.
            _writer = XmlWriter.Create(fileName, new XmlWriterSettings { Indent = true, Encoding = new UTF8Encoding(false) });
        }

        public void WriteStartDocument()
        {
            _writer.WriteStartDocument();
            _writer.WriteProcessingInstruction("mso-application", "progid=\"Excel.Sheet\"");
            _writer.WriteStartElement("Workbook", "urn:schemas-microsoft-com:office:spreadsheet");
            // Binds the ss prefix to the default namespace, so ss:Name and ss:Type written later
            // resolve inside Workbook.
            _writer.WriteAttributeString("xmlns", "ss", null, "urn:schemas-microsoft-com:office:spreadsheet");
        }

        public void WriteStartWorksheet(string name)
        {
            _writer.WriteStartElement("Worksheet");
            _writer.WriteAttributeString("ss", "Name", null, name);
            _writer.WriteStartElement("Table");
        }

        public void WriteStartRow() => _writer.WriteStartElement("Row");

        public void WriteExcelUnstyledCell(string value) => Cell("String", value);

        /// <summary>
        /// Numbers and dates as such, everything else as text.
        /// </summary>
        public void WriteExcelAutoStyledCell(object value)
        {
            // Only the runtime type picks the cell type: a boxed 1234.5m becomes Number "1234.5"
            // with a dot in any culture, while the string "12,500" stays String.
            switch (value)
            {
                case null:
                case DBNull _:
                    Cell("String", "");
                    break;
                // Dates become String cells in the fixed text form yyyy-MM-dd HH:mm:ss, not
                // numeric date values.
                case DateTime date:
                    Cell("String", date.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
                    break;
                case sbyte _: case byte _: case short _: case ushort _: case int _: case uint _: case long _: case ulong _: case float _: case double _: case decimal _:
                    Cell("Number", Convert.ToString(value, CultureInfo.InvariantCulture));
                    break;
                default:
                    Cell("String", value.ToString());
                    break;
            }
        }

        void Cell(string type, string value)
        {
            _writer.WriteStartElement("Cell");
            _writer.WriteStartElement("Data");
            _writer.WriteAttributeString("ss", "Type", null, type);
            // WriteString escapes characters such as & and <, so any text gives valid XML.
            _writer.WriteString(value);
            _writer.WriteEndElement();
            _writer.WriteEndElement();
        }

        public void WriteEndRow() => _writer.WriteEndElement();

        public void WriteEndWorksheet()
        {
            _writer.WriteEndElement();
            _writer.WriteEndElement();
        }

        public void WriteEndDocument()
        {
            _writer.WriteEndElement();
            _writer.WriteEndDocument();
        }

        public void Close() => _writer.Close();

        public void Dispose() => _writer.Dispose();
    }
}
