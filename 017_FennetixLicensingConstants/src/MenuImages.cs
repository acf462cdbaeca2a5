/*
 * Menu image choices with implicit values 0 to 3 in declaration order.
 */
namespace Fennetix.Licensing.Constants
{
    public enum MenuImages
    { 
        System,
        Folder,
        Procces,
        ToolHammer
    }
}
