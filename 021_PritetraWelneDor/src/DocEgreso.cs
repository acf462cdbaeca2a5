/*
 * Holds an empty class with only a parameterless constructor and no members.
 */
namespace Pritetra.WelneDor
{
  public class DocEgreso
  {
    public DocEgreso() { }
  }
}
