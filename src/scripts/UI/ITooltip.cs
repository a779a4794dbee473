namespace Fenvatec.Farm.UI
{
  /// <summary>
  /// Anything that Tooltip can describe.
  /// </summary>
  public interface ITooltip
  {
    string Tooltip();
  }
}
