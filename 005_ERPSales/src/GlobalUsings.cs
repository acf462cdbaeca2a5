// 005's files name DocumentFields.ItartFields.X and FormatStrings.DateTimeFormats.X after importing only the
// parent namespaces (ERP.Constants, Fennetix.Common.Core); a using directive imports types, not namespaces,
// so these two aliases make those qualified names resolve to the namespaces that hold them.
global using DocumentFields = ERP.Constants.DocumentFields;
global using FormatStrings = Fennetix.Common.Core.FormatStrings;
