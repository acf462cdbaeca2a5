/*
 * Moves data between typed lists and Excel workbooks through ClosedXML, writing into an in-memory
 * workbook that is saved to the caller's stream and reading rows from a workbook loaded from that
 * stream. Both directions take the column layout from SetupFields, which turns the public
 * properties of T and their attributes into field entries and assigns positions from the shared
 * NextColumnPosition counter. Write lays out the header, column formats, validation lists and data
 * rows, then saves unless BeginWrite has been called; EndWrite clears that flag and performs the
 * final write and save, so several lists can go into one workbook before a single save. Read
 * checks the header, validates and converts each cell, and records every problem in the caller's
 * dictionary keyed by cell instead of stopping.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Fennetix.Common.Core.FormatStrings;
using Fennetix.Common.DataIO.Excel.Attributes;
using ClosedXML.Excel;
using Microsoft.VisualBasic;

namespace Fennetix.Common.DataIO.Excel
{
    /// <summary>
    /// Administrador del manejo de archivos de excel como mecanismo de paso para entrada y salida de datos
    /// </summary>
    public partial class ExcelFileManager : IDisposable
    {
        /// <summary>
        /// The stream is only stored here: Write saves this.Workbook into it and Read loads a
        /// separate workbook from it. With the default header row 1, data rows start at row 2.
        /// </summary>
        public ExcelFileManager(Stream excelFileStream, string sheetName = null, int rowHeaderPosition = 1)
        {
            if (excelFileStream == null)
            {
                throw new ArgumentNullException(nameof(excelFileStream));
            }

            this.ExcelFileIOStream = excelFileStream;
            this.DefaultSheetName = sheetName;
            this.Workbook = new XLWorkbook();
            this.NextColumnPosition = 1;
            this.SheetsToHidden = new List<string>();
            this.RowHeaderPosition = rowHeaderPosition;
        }

        /// <summary>
        /// Protects the workbook windows and locks every sheet, disallowing formatting of cells,
        /// columns and rows and editing objects, and fills row 2 gray on each sheet whatever
        /// RowHeaderPosition is. It only changes the in-memory workbook, so it has to run before
        /// the Write or EndWrite that saves.
        /// </summary>
        public void SheetProtect()
        {
            XLColor color = XLColor.Gray;
            Workbook.Protect(XLWorkbookProtectionElements.Windows);
            foreach (var item in Workbook.Worksheets)
            {
                item.Style.Protection.SetLocked(true);
                item.Protect()
                .DisallowElement(XLSheetProtectionElements.FormatCells | XLSheetProtectionElements.FormatColumns | XLSheetProtectionElements.FormatRows | XLSheetProtectionElements.EditObjects);
                item.Row(2).Style.Fill.BackgroundColor = color;
            }
        }

        /// <summary>
        /// Obtiene para el campo indicado el número de posición final sobre el esquema de columnas
        /// </summary>
        /// <param name="fieldInfos">Esquema de campos</param>
        /// <param name="cell">Propiedad que se está evaluando</param>
        /// <param name="importProblems">Ref. a los problemas identificados en la importación de los datos de excel</param>
        /// <returns>SI a posición es válida en la fila</returns>
        public virtual bool CellImportValidation(List<ExcelFileIntegrationFieldInfo> fieldInfos, IXLCell cell, Dictionary<string, string> importProblems)
        {
            // The field is found by matching the cell's column number against Position; ignored
            // fields have position 0 and never match. Problems are added with Dictionary.Add under
            // a key built from the cell address and field name, so each cell yields at most one
            // key here.
            bool result = true;
            var cellAddress = cell.Address.ToString(XLReferenceStyle.Default);
            var field = fieldInfos.SingleOrDefault(t => t.Position == cell.Address.ColumnNumber);
            if (field == null)
            {
                result = false;
                // Lo siguiente puede bastar: o el archivo está mal o no se ha hecho el mapeo
                importProblems.Add($"{cellAddress}.{field?.Name}", $"No coincide el número de posición de columna {cellAddress} para el campo {field?.NameDescription}. Celda {cellAddress}");
            }
            else
            {
                if (field.NotNull)
                {
                    // GetString gives the cell's text, so only a truly empty cell fails; a cell
                    // holding spaces passes this check.
                    if (string.IsNullOrEmpty((cell.GetString())))
                    {
                        importProblems.Add($"{cellAddress}.{field.Name}", $"El campo '{field.NameDescription}' no puede estar vacío. Celda {cellAddress}");
                        result = false;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Autocorrecciones sobre el valor de las celdas
        /// </summary>
        /// <param name="field">Campo actual</param>
        /// <param name="value">Valor obtenido de excel</param>
        /// <returns>Valor corregido</returns>
        public virtual object AutocorrectDataImportCell(ExcelFileIntegrationFieldInfo field, object value)
        {
            FormatValidation formatValidation = new FormatValidation();
            // FormatValidation chooses its rule by the property type's simple name, such as
            // "Int32", "Boolean" or "Nullable`1". Subclasses can override this method to add their
            // own corrections before conversion.
            value = formatValidation.ValidateFormat(value, field.PropInfo.PropertyType.Name);

            return value;
        }

        /// <summary>
        /// Inicia la excritura
        /// </summary>
        public void BeginWrite()
        {
            // While this flag is set, Write fills the workbook but skips saving to the stream.
            this.WritingIsStarted = true;
        }

        /// <summary>
        /// Produce la escritura en excel, escribiendo el retenido y realizando el almacenamiento final
        /// </summary>
        /// <typeparam name="T">Tipo de de dato de la columnas a exportar</typeparam>
        /// <param name="data">Datos a escribir</param>
        /// <param name="sheetName">Nombre de la hoja (opcional)</param>
        public void EndWrite<T>(List<T> data, string sheetName = null)
        {
            // The flag is cleared first so that the Write call below saves the whole workbook,
            // including everything written since BeginWrite.
            this.WritingIsStarted = false;
            this.Write(data, sheetName);
        }

        public bool WritingIsStarted { get; set; }


        /// <summary>
        /// Escribe un conjunto de datos en el archivo excel que se encuentra en memoria
        /// </summary>
        /// <typeparam name="T">El tipo de dato que contiene la lista de datos</typeparam>
        /// <param name="data">Lista generica del tipo especificado</param>
        /// <param name="sheetName">Nombre de la hoja (opcional)</param>
        public void Write<T>(List<T> data, string sheetName = null)
        {
            IXLWorksheet sheet;
            // The sheet name falls back from the argument to the constructor's default and finally
            // to "datos".
            sheetName = !string.IsNullOrEmpty(sheetName) ? sheetName : this.DefaultSheetName;
            if (string.IsNullOrEmpty(sheetName))
            {
                sheetName = "datos";
            }

            // Switching to a different sheet restarts columns at 1. A second Write to the same
            // sheet keeps counting: a first type with 3 columns uses 1 to 3, so the next type's
            // columns start at 4, beside the first block, while its data rows again start below
            // the header.
            if (!string.IsNullOrEmpty(this.LastSheetName)
              && sheetName != this.LastSheetName)
            {
                this.NextColumnPosition = 1;
            }

            this.LastSheetName = sheetName;

            // An existing sheet is reused rather than added again.
            if (!this.Workbook.Worksheets.TryGetWorksheet(sheetName, out sheet))
            {
                sheet = this.Workbook.Worksheets.Add(sheetName);
            }

            // SheetsToHidden must be filled before the Write that creates or reuses the sheet.
            if (this.SheetsToHidden.Any(t => t == sheet.Name))
            {
                sheet.Visibility = XLWorksheetVisibility.Hidden;
            }

            // SetupFields advances NextColumnPosition as a side effect; ignored properties are
            // dropped here and get no column.
            var fields = this.SetupFields(typeof(T)).Where(t => !t.Ignore).ToList();

            try
            {

                foreach (var field in fields)
                {
                    var cell = sheet.Cell(this.RowHeaderPosition, field.Position);
                    cell.Value = field.NameDescription;

                    if (!string.IsNullOrEmpty(field.Comment))
                    {
                        cell.GetComment().AddText(field.Comment);
                    }

                    var column = sheet.Column(field.Position);
                    // The default format comes from SetupFields; for types it does not list,
                    // Format stays null.
                    column.Style.NumberFormat.Format = field.Format;

                    if (field.PropInfo.PropertyType == typeof(string))
                    {
                        column.SetDataValidation().AllowedValues = XLAllowedValues.AnyValue;
                    }
                    else if (field.PropInfo.PropertyType == typeof(decimal) || field.PropInfo.PropertyType == typeof(decimal?))
                    {
                        column.SetDataValidation().AllowedValues = XLAllowedValues.Decimal;
                        // NumberFormatPlainExcel, when set, replaces the default format only for
                        // decimal, int and long columns; types not listed in this chain, such as
                        // int? or long?, get no data validation.
                        if (NumberFormatPlainExcel != null && NumberFormatPlainExcel != "")
                        {
                            column.Style.NumberFormat.SetFormat(NumberFormatPlainExcel);
                        }
                    }
                    else if (field.PropInfo.PropertyType == typeof(int) || field.PropInfo.PropertyType == typeof(long))
                    {
                        column.SetDataValidation().AllowedValues = XLAllowedValues.WholeNumber;
                        if (NumberFormatPlainExcel != null && NumberFormatPlainExcel != "")
                        {
                            column.Style.NumberFormat.SetFormat(NumberFormatPlainExcel);
                        }
                    }
                    else if (field.PropInfo.PropertyType == typeof(bool) || field.PropInfo.PropertyType == typeof(bool?))
                    {
                        column.SetDataValidation().AllowedValues = XLAllowedValues.AnyValue;
                    }
                    else if (field.PropInfo.PropertyType == typeof(DateTime))
                    {
                        column.SetDataValidation().AllowedValues = XLAllowedValues.Date;
                    }
                    else if (field.PropInfo.PropertyType == typeof(DateTime?))
                    {
                        column.SetDataValidation().AllowedValues = XLAllowedValues.Date;
                        // Nullable dates also accept blank cells.
                        column.SetDataValidation().IgnoreBlanks = true;
                    }
                }
            }
            catch (Exception e)
            {

                throw new ApplicationException("Error estableciendo formato para las celdas en excel", e);
            }

            // The row counter starts on the header row and is incremented before each item, so the
            // first item lands on the row just below the header.
            int dataRowPosition = this.RowHeaderPosition;
            var fillColor = XLColor.FromArgb(83, 141, 213);
            var fontColor = XLColor.White;
            sheet.Row(this.RowHeaderPosition).Style.Font.Bold = true;
            sheet.Row(this.RowHeaderPosition).Style.Fill.BackgroundColor = fillColor;
            sheet.Row(this.RowHeaderPosition).Style.Font.FontColor = fontColor;

            try
            {

                var fiedlWithValidationListName = fields.Where(t => !string.IsNullOrEmpty(t.ValidationListRange)).ToList();
                foreach (var field in fiedlWithValidationListName)
                {
                    // The list source must be an existing named range in this workbook, usually
                    // one created by an earlier Write through a RangeName field, so the sheet
                    // holding the lookup values has to be written first. The exception thrown here
                    // is wrapped by the catch block further down.
                    var namedRange = this.Workbook.NamedRange(field.ValidationListRange);
                    if (namedRange == null)
                    {
                        throw new InvalidOperationException("No se encontró el rango con nombre: " + field.ValidationListRange + " en el libro de excel");
                    }

                    var xlRanges = namedRange.Ranges;
                    // The validation list spans from the first address of the first range to the
                    // last address of the last range, on the first range's worksheet, and is
                    // applied to the whole target column.
                    var validationRange = xlRanges.First().RangeAddress.Worksheet.Range(xlRanges.First().RangeAddress.FirstAddress, xlRanges.Last().RangeAddress.LastAddress);
                    sheet.Column(field.Position).SetDataValidation().List(validationRange);
                }

                foreach (var item in data)
                {
                    dataRowPosition++;

                    // Escribir el valor de cada propiedad
                    foreach (var field in fields)
                    {
                        var cell = sheet.Cell(dataRowPosition, field.Position);
                        // A null property value leaves the cell untouched, so it stays blank on a
                        // new sheet.
                        var objToWrite = field.PropInfo.GetValue(item);
                        if (objToWrite != null)
                        {
                            cell.SetValue(XLCellValue.FromObject(objToWrite));
                        }

                        // The named range over this column's data rows is created only when the
                        // sheet has no range of that name yet. With an empty list this loop never
                        // runs, so no range is created and a later field listing it in
                        // ValidationListRange fails.
                        if (!string.IsNullOrEmpty(field.RangeName))
                        {
                            if (sheet.Ranges(field.RangeName).Count == 0)
                            {
                                if (data.Count <= 1)
                                {
                                    // With a single item the range is the one cell below the
                                    // header, for example B2 when the header is row 1.
                                    sheet.Range(cell.Address.ColumnLetter + (this.RowHeaderPosition + 1) + ":" + cell.Address.ColumnLetter + (this.RowHeaderPosition + 1)).AddToNamed(field.RangeName);
                                }
                                else
                                {
                                    // The range covers the data rows below the header. For
                                    // example, 3 items in column B with the header in row 1 give B2:B4.
                                    sheet.Range($"{cell.Address.ColumnLetter}{(this.RowHeaderPosition + 1)}:{cell.Address.ColumnLetter}{(this.RowHeaderPosition + data.Count)}").AddToNamed(field.RangeName);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw new InvalidOperationException("Error escribiendo los datos en excel", e);
            }

            // Column widths are fitted after all values are in place, so they account for both
            // header text and data.
            if (this.AdjustColumnsToContents)
            {
                sheet.Columns().AdjustToContents();
            }

            try
            {
                // SaveAs writes the entire in-memory workbook, so each Write outside a
                // BeginWrite/EndWrite pair saves everything written so far.
                if (!this.WritingIsStarted)
                {
                    this.Workbook.SaveAs(this.ExcelFileIOStream);
                }
            }
            catch (Exception e)
            {
                throw new InvalidOperationException("Error guardando archivo de excel, puede que el archivo esté abierto", e);
            }
        }

        /// <summary>
        /// Lee un archivo de excel previamente cargado y ubicado en la memoria
        /// </summary>
        /// <typeparam name="T">Tipo de dato que contendrá la lista de resultados</typeparam>
        /// <param name="importProblems">Lista de errores de importación encontrados en el archivo</param>
        /// <param name="sheetName">Nombre de hoja a consultar (Opcional)</param>
        /// <returns>Lista de objetos de tipo T</returns>
        public async Task<List<T>> Read<T>(Dictionary<string, string> importProblems, string sheetName = null) where T : new()
        {
            // Problems are reported through this dictionary, so it is required.
            if (importProblems == null)
            {
                throw new ArgumentNullException(nameof(importProblems), "No se especificó el parametro importProblems");
            }

            // The workbook is loaded from the stream, not taken from this.Workbook, so values
            // written but not yet saved are not seen here.
            XLWorkbook workbook = new XLWorkbook(this.ExcelFileIOStream);
            sheetName = !string.IsNullOrEmpty(sheetName) ? sheetName : this.DefaultSheetName;
            IXLWorksheet sheet;

            // Without a sheet name from the argument or the constructor, the first sheet is read.
            if (!string.IsNullOrEmpty(sheetName))
            {
                sheet = workbook.Worksheet(sheetName);
            }
            else
            {
                sheet = workbook.Worksheet(1);
            }

            // Positions restart at 1 so the fields map to columns starting at column A, shifted
            // only by RangeName increments.
            this.NextColumnPosition = 1;
            var fields = this.SetupFields(typeof(T)).Where(t => !t.Ignore).ToList();
            List<T> dataToImport = new List<T>();
            string fieldCellAddress = null, fieldName = null;

            try
            {
                // Only used rows below the header are read; a header position below 1 makes every
                // used row data.
                var rows = RowHeaderPosition >= 1 ? sheet.RowsUsed(row => row.RowNumber() > this.RowHeaderPosition) : sheet.RowsUsed();
                var headerCellsUsedCount = sheet.Row(this.RowHeaderPosition).CellsUsed().Count();
                // The number of used header cells must equal the number of non-ignored fields. For
                // example, a type with 5 properties, one ignored, expects 4; a header with 5
                // filled cells adds one "StructureError" entry and returns an empty list.
                if (headerCellsUsedCount != fields.Count)
                {
                    importProblems.Add("StructureError", $"La estructura del archivo de excel es incompatible con el sistema. El número de campos esperados es {fields.Count} y el archivo de excel tiene {headerCellsUsedCount} columnas. Esto puede deberse a que se agregó o quitó una columna en el archivo. También suele ocurrir si la fila de encabezado está mal especificada.");
                    return dataToImport;
                }

                // A first pass records validation problems for every cell; the second pass below
                // builds objects for the same rows.
                foreach (var row in rows)
                {
                    bool rowHasResults = true;
                    foreach (var field in fields)
                    {
                        var validResult = this.CellImportValidation(fields, row.Cell(field.Position), importProblems);
                        if (rowHasResults)
                        {
                            rowHasResults = validResult;
                        }
                    }
                }

                foreach (var row in rows)
                {
                    // Every row produces an object, and each is added to the result even when
                    // problems were recorded for it.
                    T objRow = new T();
                    foreach (var field in fields)
                    {
                        try
                        {
                            fieldName = field.Name;
                            var cell = row.Cell(field.Position);
                            // The cached value, which is the result of a formula, is preferred;
                            // the plain value is used when it is null.
                            object cellVal = cell.CachedValue.ToObject() ?? cell.Value.ToObject();
                            fieldCellAddress = cell.Address.ToString(XLReferenceStyle.Default);

                            // Comportamiento especial para cadenas (quitar espacios y apóstrofo inicial)
                            string cellValStr = cellVal as string;
                            if (cellValStr != null)
                            {
                                // Strings are trimmed and one leading apostrophe is removed, so "
                                // 'ABC " becomes "ABC".
                                cellValStr = !string.IsNullOrEmpty(cellValStr) ? cellValStr.Trim() : string.Empty;
                                if (cellValStr.StartsWith("'"))
                                {
                                    cellValStr = cellValStr.Remove(cellValStr.IndexOf("'"), 1);
                                }


                                cellVal = cellValStr;
                            }

                            // Errores de Excel en el tipo de dato que coloca cuando es nulo
                            if (cellVal is DateTime && Convert.ToDateTime(cellVal) == new DateTime(1899, 12, 31))
                            {
                                // This date is replaced by DateTimeFormats.DateFromMinimum before
                                // any further correction.
                                cellVal = DateTimeFormats.DateFromMinimum;
                            }

                            cellVal = this.AutocorrectDataImportCell(field, cellVal);

                            // Only non-empty values are converted to the property type. Empty or
                            // null values skip both conversion and assignment, so the property
                            // keeps the default it got from new T().
                            if (!string.IsNullOrEmpty(Convert.ToString(cellVal)))
                            {
                                cellVal = Conversion.CTypeDynamic(cellVal, field.PropInfo.PropertyType);
                            }

                            if (!string.IsNullOrEmpty(Convert.ToString(cellVal)))
                            {
                                field.PropInfo.SetValue(objRow, cellVal);
                            }

                            // For a lookup field, the cell's value is searched for in the named
                            // list range and the value in the cell to its right is converted and
                            // stored in the FK property. Single throws when there are no matches
                            // or several, which the per-cell catch records as an error for this
                            // cell.
                            if (field.FKValuePropInfo != null && !string.IsNullOrEmpty(field.ValidationListRange))
                            {
                                var fkValue = cell.Value;
                                var fkPropValInLookup = Conversion.CTypeDynamic(workbook.Cells(field.ValidationListRange).Single(t => object.Equals(t.Value, fkValue)).CellRight().Value.ToObject(), field.FKValuePropInfo.PropertyType);
                                field.FKValuePropInfo.SetValue(objRow, fkPropValInLookup);
                            }
                        }
                        catch (Exception e)
                        {
                            // A failing cell is recorded under an "Error." key with its address
                            // and field name, and the loop moves on to the next field of the same
                            // row.
                            if (!string.IsNullOrEmpty(fieldCellAddress))
                            {
                                string errorMessage = "Celda " + fieldCellAddress + " tiene un error: " + e.Message;
                                importProblems.Add("Error." + fieldCellAddress + "." + fieldName, errorMessage);
                            }
                        }
                    }

                    //////// Validación del objeto reconstruido
                    List<ValidationResult> results = new List<ValidationResult>();
                    // DataAnnotations rules are checked on the rebuilt object with all properties
                    // validated. Each failing member is mapped back to its column, and the key
                    // uses the column letter and row number, such as Error.CellB5Row5.Name;
                    // members that have no column are skipped.
                    var context = new ValidationContext(objRow);

                    if (!Validator.TryValidateObject(objRow, context, results, true))
                    {
                        foreach (var result in results)
                        {
                            foreach (var memberName in result.MemberNames)
                            {
                                var objRowField = fields.Find(t => t.Name == memberName);
                                if (objRowField != null)
                                {
                                    if (!string.IsNullOrEmpty(result.ErrorMessage))
                                    {
                                        var valueAtCell = row.Cell(objRowField.Position);
                                        importProblems.Add($"Error.Cell{valueAtCell.Address.ColumnLetter}Row{row.RowNumber()}.{memberName}", $"{result.ErrorMessage}. Valor actual: {valueAtCell.Value}");
                                    }
                                }
                            }
                        }
                    }

                    dataToImport.Add(objRow);
                }
            }
            catch (Exception e)
            {
                // An error outside the per-cell handling ends the import and returns the rows
                // built so far; a general entry is added only when a cell address had been
                // captured.
                string errorMessage = "Error al importar desde Excel";
                if (!string.IsNullOrEmpty(fieldCellAddress))
                {
                    errorMessage = errorMessage + " . El error se presentó en la celda " + fieldCellAddress + ", " + e.Message;
                    importProblems.Add("Error general", errorMessage);
                }
            }

            // The work above runs synchronously; the zero delay completes at once and only makes
            // the method awaitable.
            await Task.Delay(0);
            return dataToImport;
        }

        /// <summary>
        /// Returns one entry per public property, ignored ones included with position 0, and
        /// advances NextColumnPosition once per non-ignored property, so callers reset or keep the
        /// counter to choose where columns start.
        /// </summary>
        private List<ExcelFileIntegrationFieldInfo> SetupFields(System.Type objectType)
        {
            var result = new List<ExcelFileIntegrationFieldInfo>();

            // Formatos que requerimos en caso de exportación sin formato desde excel
            string formatStringExcelDef = "@";
            // These defaults become column number formats in Write: "@" keeps strings as text, and
            // dates are shown as year/month/day.
            string formatDecimalExcelDef = "#,##0.00";
            string formatIntExcelDef = "0";
            string formatBooleanExcelDef = "General";
            string formatDateTimeExcelDef = "yyyy/mm/dd";

            try
            {
                // GetProperties does not promise any order, so sorting by metadata token keeps the
                // column order the same from run to run.
                var properties = objectType.GetProperties().OrderBy(t => t.MetadataToken /* Heredado de Reflexión, reúne la disposición física */);

                foreach (var item in properties)
                {
                    ExcelFileIntegrationFieldInfo info = new ExcelFileIntegrationFieldInfo();
                    info.Name = item.Name;
                    // A property with no attributes at all uses its own name as the header; one
                    // with attributes but no description gets a null header.
                    if (item.CustomAttributes.Any())
                    {
                        // ExcelFileIntegrationCommentAttribute derives from DescriptionAttribute
                        // and so also matches this lookup; a property carrying only a comment
                        // attribute gets the comment as its header text.
                        var description = item.GetCustomAttributes(typeof(DescriptionAttribute), true);
                        if (description.Any())
                        {
                            info.NameDescription = ((DescriptionAttribute)description[0]).Description;
                        }

                        var comment = item.GetCustomAttributes(typeof(ExcelFileIntegrationCommentAttribute), true);
                        if (comment.Any())
                        {
                            info.Comment = ((ExcelFileIntegrationCommentAttribute)comment[0]).Description;
                        }

                        if (item.GetCustomAttributes(typeof(ExcelFileIntegrationNotNullAttribute), true).Any())
                        {
                            info.NotNull = true;
                        }

                        if (item.GetCustomAttributes(typeof(ExcelFileIntegrationIgnoreAttribute), true).Any())
                        {
                            info.Ignore = true;
                        }

                        var fkValue = item.GetCustomAttributes(typeof(ExcelFileIntegrationFKValueAttribute), true);
                        if (fkValue.Any())
                        {
                            string fkPropName = ((ExcelFileIntegrationFKValueAttribute)fkValue[0]).Description;
                            // The attribute's text names another property of the same type; Single
                            // throws if none matches, and that is wrapped below.
                            info.FKValuePropInfo = objectType.GetProperties().Single(t => t.Name == fkPropName);
                        }

                        var rangeName = item.GetCustomAttributes(typeof(ExcelFileIntegrationRangeNameAttribute), true);
                        if (rangeName.Any())
                        {
                            info.RangeName = ((ExcelFileIntegrationRangeNameAttribute)rangeName[0]).RangeName;
                            // The increment is added before this property's position is assigned.
                            // For properties A, B and C where C carries an increment of 1, A gets
                            // 1, B gets 2, the counter moves from 3 to 4, C gets 4 and the next
                            // property 5.
                            this.NextColumnPosition += ((ExcelFileIntegrationRangeNameAttribute)rangeName[0]).IncrementColumnPosition;
                        }

                        var validationList = item.GetCustomAttributes(typeof(ExcelFileIntegrationValidationListAttribute), true);
                        if (validationList.Any())
                        {
                            info.ValidationListRange = ((ExcelFileIntegrationValidationListAttribute)validationList[0]).ListOverNameRange;
                        }
                    }
                    else
                    {
                        info.NameDescription = item.Name;
                    }

                    info.PropInfo = item;
                    // Ignored properties get position 0 and do not advance the counter.
                    info.Position = info.Ignore ? 0 : this.NextColumnPosition;

                    // Only string, decimal, int, long, bool and DateTime, with their listed
                    // nullable forms, get a format; any other type leaves Format null.
                    if (info.PropInfo.PropertyType == typeof(string))
                    {
                        info.Format = formatStringExcelDef;
                    }
                    else if (info.PropInfo.PropertyType == typeof(decimal) || info.PropInfo.PropertyType == typeof(decimal?))
                    {
                        info.Format = formatDecimalExcelDef;
                    }
                    else if (info.PropInfo.PropertyType == typeof(int) || info.PropInfo.PropertyType == typeof(long))
                    {
                        info.Format = formatIntExcelDef;
                    }
                    else if (info.PropInfo.PropertyType == typeof(bool) || info.PropInfo.PropertyType == typeof(bool?))
                    {
                        info.Format = formatBooleanExcelDef;
                    }
                    else if (info.PropInfo.PropertyType == typeof(DateTime) || info.PropInfo.PropertyType == typeof(DateTime? /* Nullable<DateTime> */))
                    {
                        info.Format = formatDateTimeExcelDef;
                    }

                    result.Add(info);
                    if (!info.Ignore)
                    {
                        this.NextColumnPosition++;
                    }
                }
            }
            catch (Exception e)
            {
                throw new ApplicationException("Error obteniendo esquema para integración con excel", e);
            }

            return result;
        }

        /// <summary>
        /// Used by Write and Read when no sheet name is passed.
        /// </summary>
        private string DefaultSheetName { get; set; }

        /// <summary>
        /// Created empty in the constructor and only filled by Write; Read uses its own workbook.
        /// </summary>
        private readonly XLWorkbook Workbook;

        /// <summary>
        /// Owned by the caller; Dispose does not close it.
        /// </summary>
        private readonly Stream ExcelFileIOStream;

        /// <summary>
        /// Número de la posición de la siguiente columna que se debe utilizar a la escritura de datos
        /// en excel, esta propiedad se modifica durante la escritura por haber varias hojas de excel
        /// </summary>
        private int NextColumnPosition;

        /// <summary>
        /// Remembers the sheet of the previous Write so that only a change of sheet resets the
        /// column counter.
        /// </summary>
        private string LastSheetName;

        /// <summary>
        /// Enabled by default; fitting columns runs on every Write.
        /// </summary>
        public bool AdjustColumnsToContents { get; set; } = true;

        /// <summary>
        /// Optional format that overrides the default for decimal, int and long columns in Write.
        /// </summary>
        public string NumberFormatPlainExcel { get; set; }

        /// <summary>
        /// Names of sheets that Write marks as hidden.
        /// </summary>
        public List<string> SheetsToHidden { get; set; }

        /// <summary>
        /// Row of the header in both Write and Read; data starts on the row after it.
        /// </summary>
        private readonly int RowHeaderPosition;

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Only the workbook is released; the stream stays the caller's to close.
            this.Workbook?.Dispose();
        }
    }
}
