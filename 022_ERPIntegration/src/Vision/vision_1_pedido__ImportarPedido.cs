using FileHelpers;
using ERP.Entities;
using ERP.Constants;

namespace ERP.Integration.Vision
{
}
