using System.Data;
using System.Diagnostics;
using System.IO;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using VeldaTro.Britenix.Portable.Library;

namespace VeldaTro.Britenix.Library
    {
    /// <summary>
    /// Spreadsheets written with the Open XML SDK
    /// </summary>
    public class OpenXMLHandling
        {
        /// <summary>
        /// Write a data set as an .xlsx: a worksheet for each table, its column names in the first row, every value as text
        /// </summary>
        public static void CreateExcelDocument(DataSet ds, string strPath)
            {
            using (SpreadsheetDocument sd = SpreadsheetDocument.Create(strPath, SpreadsheetDocumentType.Workbook))
                {
                WorkbookPart wbp = sd.AddWorkbookPart();
                wbp.Workbook = new Workbook();
                Sheets sheets = wbp.Workbook.AppendChild(new Sheets());
                uint sheetId = 1;
                foreach (DataTable dt in ds.Tables)
                    {
                    WorksheetPart wsp = wbp.AddNewPart<WorksheetPart>();
                    SheetData sheetData = new SheetData();
                    wsp.Worksheet = new Worksheet(sheetData);
                    sheets.Append(new Sheet() { Id = wbp.GetIdOfPart(wsp), SheetId = sheetId++, Name = dt.TableName });

                    Row rowHeader = new Row();
                    foreach (DataColumn dc in dt.Columns)
                        {
                        rowHeader.Append(TextCell(dc.ColumnName));
                        }
                    sheetData.Append(rowHeader);

                    foreach (DataRow dr in dt.Rows)
                        {
                        Row row = new Row();
                        foreach (DataColumn dc in dt.Columns)
                            {
                            row.Append(TextCell(GetCell.GetStringFromDR(dr[dc])));
                            }
                        sheetData.Append(row);
                        }
                    }
                wbp.Workbook.Save();
                }
            }

        private static Cell TextCell(string strText)
            {
            return new Cell() { DataType = CellValues.InlineString, InlineString = new InlineString(new Text(strText ?? "")) };
            }

        /// <summary>
        /// Open a spreadsheet with the program the settings name for .xlsx files, else with the one the system opens it with
        /// </summary>
        public static void ViewFileInExcel(ProjectSettings ps, string strPath)
            {
            if (ps != null && !string.IsNullOrWhiteSpace(ps.ProgramEditXLSX) && File.Exists(ps.ProgramEditXLSX))
                {
                Process.Start(ps.ProgramEditXLSX, "\"" + Path.GetFullPath(strPath) + "\"");
                }
            else
                {
                Process.Start(new ProcessStartInfo(Path.GetFullPath(strPath)) { UseShellExecute = true });
                }
            }
        }
    }
