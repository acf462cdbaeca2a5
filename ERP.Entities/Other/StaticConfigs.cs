namespace ERP.Entities;

/// <summary>Configuration values the services import statically.</summary>
public static class StaticConfigs
{
}
