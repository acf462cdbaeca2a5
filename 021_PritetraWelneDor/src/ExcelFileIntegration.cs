/*
 * Maps the public fields of T to spreadsheet columns with ClosedXML, for both export and import.
 * The constructor reads T's fields once by reflection and builds the Fields list, giving each
 * field a column number from 1, a header text, a number format, an optional cell comment and a
 * required flag. Export writes a styled header row and then one row per item, and saves to
 * FileName. Import reads the first worksheet and checks the column count. It then validates every
 * data cell through CellImportValidation, and only if ErrorValidations is still empty does it
 * convert each cell and fill new T objects into DataImport. Fields, ErrorValidations and
 * DataImport live on the instance and are shared by all these calls.
 */
using Fennetix.Common.Core.FormatStrings;
using ClosedXML.Excel;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;

namespace Pritetra.WelneDor
{
   
    /// <summary>
    /// T needs a parameterless constructor because Import creates each row with new T(). Only
    /// public fields are mapped, never properties.
    /// </summary>
    public class ExcelFileIntegration<T> where T: class, new()
    {
        /// <summary>
        /// Lista con la información de los campos
        /// </summary>
        List<ExcelFileIntegrationFieldInfo> Fields
        {
            get; set;
        }

        /// <summary>
        /// Nombre de la hoja
        /// </summary>
        string DefaultSheetName
        {
            get; set;
        } = "datos";

        /// <summary>
        /// Nombre y ruta del archivo excel
        /// </summary>
        string FileName
        {
            get; set;
        }

        /// <summary>
        /// Errores de validación de celdas 
        /// </summary>
        public List<ExcelFileIntegrationErrorValidation> ErrorValidations
        {
            // Entries are only ever added by the code here, never removed. Import returns false
            // whenever this list holds anything after validation.
            get; set;
        }

        public List<T> DataImport
        {
            // Import appends to this list and doesn't reset it.
            get; set;
        }

        /// <summary>
        /// Conxtructor de excel
        /// </summary>
        public ExcelFileIntegration(string file, string sheetName = null)
        {
            // Only null is rejected here; an empty or bad path fails later, in SaveAs or in the
            // XLWorkbook constructor.
            if (file == null)
                throw new ArgumentNullException("file");

            FileName = file;

            // A null or empty sheet name keeps the default "datos"; the name is used only by
            // Export, since Import always opens the first worksheet.
            if (!String.IsNullOrEmpty(sheetName))
            {
                DefaultSheetName = sheetName;
            }

            Fields = new List<ExcelFileIntegrationFieldInfo>();
            
            ErrorValidations = new List<ExcelFileIntegrationErrorValidation>();

            DataImport = new List<T>();

            // These are Excel number-format codes: "@" for text, "#,##0.00" for two decimals with
            // thousands grouping, "0" for whole numbers, "General" for booleans, and a
            // day/month/year date.
            string Format_Text = "@";
            string Format_Number = "#,##0.00";
            string Format_Integer = "0";
            string Format_Float = "General";
            string Format_shortDate = "d/m/yyyy";

            

            try
            {
                // Columns are numbered from 1 in the order GetFields returns the fields, and the
                // same numbers are used by Export and Import.
                FieldInfo[] infofields = typeof(T).GetFields();
                int i = 1;
                foreach (FieldInfo field in infofields)
                {
                    ExcelFileIntegrationFieldInfo exfieldinfo = new ExcelFileIntegrationFieldInfo();

                    exfieldinfo.Name = field.Name;

                    // ExcelFileIntegrationCommentAttribute derives from DescriptionAttribute, so
                    // the description lookup below also matches it; a field with only a comment
                    // attribute gets the comment as its header. A field whose attributes are all
                    // of other kinds keeps a null NameDescription, because the fallback to the
                    // field name runs only when the field has no attributes at all.
                    if (field.CustomAttributes.Any())
                    {
                        var datadiscription = field.GetCustomAttributes(typeof(DescriptionAttribute), true);
                        if (datadiscription.Any())
                        {
                            exfieldinfo.NameDescription = ((DescriptionAttribute)datadiscription[0]).Description;
                        }
                        var datacomment = field.GetCustomAttributes(typeof(ExcelFileIntegrationCommentAttribute), true);
                        if (datacomment.Any())
                        {
                            exfieldinfo.Comment = ((ExcelFileIntegrationCommentAttribute)datacomment[0]).Description;
                        }
                        var notnull = field.GetCustomAttributes(typeof(ExcelFileIntegrationNotNullAttribute), true);
                        if (notnull.Any())
                        {
                            exfieldinfo.NotNull = true;
                        }
                    }
                    else
                    {
                        exfieldinfo.NameDescription = field.Name;
                    }

                    

                    exfieldinfo.FieldInfo = field;

                    // Position is the column number in the sheet, and the key CellImportValidation
                    // uses to find the field.
                    exfieldinfo.Position = i;

                    // Types not listed here, such as int?, long or double, keep a null Format.
                    if (exfieldinfo.FieldInfo.FieldType == typeof(string))
                    {
                        exfieldinfo.Format = Format_Text;
                    }
                    else if (exfieldinfo.FieldInfo.FieldType == typeof(decimal) || exfieldinfo.FieldInfo.FieldType == typeof(decimal?))
                    {
                        exfieldinfo.Format = Format_Number;
                    }
                    else if (exfieldinfo.FieldInfo.FieldType == typeof(int))
                    {
                        exfieldinfo.Format = Format_Integer;
                    }
                    else if (exfieldinfo.FieldInfo.FieldType == typeof(bool) || exfieldinfo.FieldInfo.FieldType == typeof(bool?))
                    {
                        exfieldinfo.Format = Format_Float;
                    }
                    else if (exfieldinfo.FieldInfo.FieldType == typeof(DateTime) || exfieldinfo.FieldInfo.FieldType == typeof(DateTime?))
                    {
                        exfieldinfo.Format = Format_shortDate;
                    }


                    Fields.Add(exfieldinfo);
                    i++;
                }
            }
            catch (Exception ex)
            {
                throw new ApplicationException("Error obteniendo esquema para integración con excel", ex);
            }

        }


        /// <summary>
        /// Exporta los datos a un archivo excel
        /// </summary>
        public void Export(List<T> data)
        {
            //create the XLWorkBook
            var workbook = new XLWorkbook();

            // The header goes in row 1 and the data starts in row 2; Import relies on this layout.
            var sheet = workbook.Worksheets.Add(DefaultSheetName);

            try
            {
                 
                foreach (ExcelFileIntegrationFieldInfo field in Fields)
                {
                    var cell = sheet.Cell(1, field.Position);
                    cell.Value = field.NameDescription;

                    if (!String.IsNullOrEmpty(field.Comment))
                    {
                        cell.CreateComment().AddText(field.Comment);
                    }

                    var column = sheet.Column(field.Position);
                    column.Style.NumberFormat.Format = field.Format;

                    // Adds Excel data validation that matches the field type. Only DateTime?
                    // allows blanks explicitly, and types not listed get no validation.
                    if (field.FieldInfo.FieldType == typeof(string))
                    {
                        column.SetDataValidation().AllowedValues = XLAllowedValues.AnyValue;
                    }
                    else if (field.FieldInfo.FieldType == typeof(decimal) || field.FieldInfo.FieldType == typeof(decimal?))
                    {
                        column.SetDataValidation().AllowedValues = XLAllowedValues.Decimal;
                    }
                    else if (field.FieldInfo.FieldType == typeof(int))
                    {
                        column.SetDataValidation().AllowedValues = XLAllowedValues.WholeNumber;
                    }
                    else if (field.FieldInfo.FieldType == typeof(bool) || field.FieldInfo.FieldType == typeof(bool?))
                    {
                        column.SetDataValidation().AllowedValues = XLAllowedValues.AnyValue;
                    }
                    else if (field.FieldInfo.FieldType == typeof(DateTime))
                    {
                        column.SetDataValidation().AllowedValues = XLAllowedValues.Date;
                    }
                    else if (field.FieldInfo.FieldType == typeof(DateTime?))
                    {
                        column.SetDataValidation().AllowedValues = XLAllowedValues.Date;
                        column.SetDataValidation().IgnoreBlanks = true;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new ApplicationException("Error estableciendo formato para las celdas en excel", ex);
            }

            // Starts at 1 and is incremented before each item, so the first item lands in row 2
            // under the header.
            int i = 1;

            //Format header
            var HeadercolorArgb = XLColor.FromArgb(83, 141, 213);
            var HeadercolorFont = XLColor.White;
            // Styles the whole first row, so the header look reaches past the last field's column.
            sheet.FirstRow().Style.Font.Bold = true;
            sheet.FirstRow().Style.Fill.BackgroundColor = HeadercolorArgb;
            sheet.FirstRow().Style.Font.FontColor = HeadercolorFont;

            try
            {
                foreach (T row in data)
                {
                    i++;
                    foreach (ExcelFileIntegrationFieldInfo field in Fields)
                    {
                        var cell = sheet.Cell(i, field.Position);

                        object value = field.FieldInfo.GetValue(row);

                        // Null values leave the cell blank, which Import reads back as an empty
                        // string.
                        if (value != null) cell.SetValue(XLCellValue.FromObject(value));
                    }
                }
            }
            catch (Exception ex)
            {
                throw new ApplicationException("Error escribiendo los datos en excel", ex);
            }


            try
            {
                workbook.SaveAs(FileName);
            }
            catch(Exception Ex)
            {
                throw new ApplicationException("Error guardando archivo de excel", Ex);
            }
        }

        /// <summary>
        /// Validador de celda
        /// </summary>
        /// <param name="cell">Celda a validar</param>
        public virtual bool CellImportValidation(IXLCell cell)
        {

            // Finds the field by the cell's column number and records an error when no field owns
            // the column, or when a NotNull field is blank. Import ignores the returned bool and
            // decides only by whether ErrorValidations has entries. An override must therefore add
            // to that list to stop an import.
            bool result = true ;

            string celladdress = cell.Address.ToString(XLReferenceStyle.Default);

            // Positions are unique because the constructor numbers fields one by one, so
            // SingleOrDefault finds at most one field.
            ExcelFileIntegrationFieldInfo infofield = Fields.SingleOrDefault(t => t.Position == cell.Address.ColumnNumber);
            if(infofield == null)
            {
                result = false;
                ErrorValidations.Add(new ExcelFileIntegrationErrorValidation("No coincide el número de posición de columna " + celladdress + " para el campo " + infofield?.NameDescription, celladdress));
            }
            else if(infofield.NotNull && String.IsNullOrEmpty(Convert.ToString(CellValueToObject(cell.Value))))
            {
                // A blank cell becomes "" through CellValueToObject and fails here. Text made only
                // of spaces passes this check, although Import later trims it to "".
                ErrorValidations.Add(new ExcelFileIntegrationErrorValidation("El campo '" + infofield.NameDescription +"' no puede estar vacío", celladdress));
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Metodo para autocorrección de información para los campos
        /// </summary>
        public virtual object AutocorrectDataImportCell(ExcelFileIntegrationFieldInfo field, object value)
        {
            // Passes the field's Type.Name, e.g. "Int32" or "Decimal", or "Nullable`1" for any
            // nullable field. A DateTime field passes "DateTime", which matches no case in
            // ValidarFormato, so its value comes back unchanged.
            ValidarFormatos validarFormatos = new ValidarFormatos();

            value = validarFormatos.ValidarFormato(value, field.FieldInfo.FieldType.Name);


            return value;
        }

        /// <summary>
        /// Importa Data
        /// </summary>
        public async Task<bool> Import()
        {
            //create the XLWorkBook
            var workbook = new XLWorkbook(FileName);

            //get the first worksheet in the workbook
            var worksheet = workbook.Worksheet(1);

            // Holds the address of the cell being converted, so the wrapped exception can name it.
            // It stays null during structure and cell validation.
            string cellerror = null;

            try
            {
                // Skips row 1, the header, and returns only rows that hold data.
                var rows = worksheet.RowsUsed(row => row.RowNumber() > 1);

                //Validación de estructura de archivo
                if (worksheet.FirstRow().CellsUsed().Count() != Fields.Count())
                {
                    // Only the number of used header cells is compared, not their names or order.
                    // For example, 5 fields against 6 header cells give one error with a null
                    // address, and the method returns before any data row is read.
                    StringBuilder msgerr = new StringBuilder();
                    msgerr.AppendLine($"La estructura del archivo de excel es incompatible con el sistema. El numero de campos esperados es {Fields.Count} y el archivo de excel tiene {worksheet.FirstRow().CellsUsed().Count()} columnas. Esto puede deberse a que se agregó o quitó una columna en el archivo.");

                    string estructuraFormatoStr = string.Empty;
                    foreach (ExcelFileIntegrationFieldInfo field in Fields)
                    {
                        // Builds the expected header list with a leading comma, e.g.
                        // ",[Codigo],[Nombre]".
                        estructuraFormatoStr += ",[" + field.NameDescription + "]";
                    }
                    msgerr.AppendLine($"La estructura para el formato en excel es: {estructuraFormatoStr}");

                    ErrorValidations.Add(new ExcelFileIntegrationErrorValidation(msgerr.ToString(), null));

                    return false;
                }

                //Validamos celda por celda del excel con los criterios definidos en integración
                foreach (IXLRow row in rows)
                {
                    bool validacelda = true;
                    foreach (ExcelFileIntegrationFieldInfo field in Fields)
                    {
                        // Every cell of every row is checked without stopping at the first
                        // failure, so all problems are reported together.
                        bool validafield = CellImportValidation(row.Cell(field.Position));

                        if (validacelda) validacelda = validafield;
                    }
                }

                // Any error, including one left in the list by an earlier call, stops the import
                // before any row is built. A call therefore either adds all rows or none.
                if (ErrorValidations.Any())
                {
                    return false;
                }
                
                foreach (IXLRow row in rows)
                {
                    T newrow = new T();

                    foreach (ExcelFileIntegrationFieldInfo field in Fields)
                    {
                        var cell = row.Cell(field.Position);

                        // For formula cells the value last saved in the file is used; the formula
                        // isn't recalculated.
                        object valuecell = CellValueToObject(cell.HasFormula ? cell.CachedValue : cell.Value);

                        if (valuecell is string)
                        {
                            valuecell = Convert.ToString(valuecell).Trim();
                        }


                        if (valuecell is DateTime)
                        {
                            // A cell holding exactly 31 December 1899 is replaced with
                            // DateTimeFormats.DateFromMinimum before conversion.
                            if (Convert.ToDateTime(valuecell) == new DateTime(1899, 12, 31))
                            {
                                valuecell = DateTimeFormats.DateFromMinimum;
                            }
                        }

                        // Set just before conversion, so a conversion exception is reported
                        // against this cell.
                        cellerror = cell.Address.ToString(XLReferenceStyle.Default);

                        // Normalises the raw value first. For example, a Boolean field with text
                        // "Sí" becomes the integer 1 here, and the next step turns it into true.
                        valuecell = AutocorrectDataImportCell(field, valuecell);

                        if (!string.IsNullOrEmpty(Convert.ToString(valuecell)))
                        {
                            // Microsoft.VisualBasic's CTypeDynamic converts to the field's exact
                            // type, e.g. the double 12 into the int 12, or 0 into false for a bool
                            // field.
                            valuecell = Microsoft.VisualBasic.Conversion.CTypeDynamic(valuecell, field.FieldInfo.FieldType);
                        }

                        
                        

                        // Empty values are never assigned, so the field keeps the value new T()
                        // gave it, such as null or 0.
                        if (!string.IsNullOrEmpty(Convert.ToString(valuecell)))
                        {
                            field.FieldInfo.SetValue(newrow, valuecell);
                        }
                        
                    }
                    DataImport.Add(newrow);
                }
            }
            catch (Exception ex)
            {
                string mensajeerr = "Error al importar a Excel";

                if(!string.IsNullOrEmpty(cellerror))
                {
                    mensajeerr += string.Format(" . El error se presentó en la celda {0}", cellerror);
                }
                
                // The message names the failing cell when the error happened during row
                // conversion, and the original exception is kept as the inner exception.
                throw new ApplicationException(mensajeerr, ex);
            }

            // This is the only await, and it completes at once, so all reading and conversion
            // happens synchronously on the caller's thread.
            await Task.Delay(0);

            return true;
        }

        /// <summary>The cell's value as the plain object the import reads: text (empty when blank, as older ClosedXML gave), number, boolean, date or time.</summary>
        private static object CellValueToObject(XLCellValue v) => v.Type switch
        {
            XLDataType.Blank => string.Empty,
            XLDataType.Boolean => v.GetBoolean(),
            XLDataType.Number => v.GetNumber(),
            XLDataType.Text => v.GetText(),
            XLDataType.DateTime => v.GetDateTime(),
            XLDataType.TimeSpan => v.GetTimeSpan(),
            _ => v.ToString(),
        };
    }
}
