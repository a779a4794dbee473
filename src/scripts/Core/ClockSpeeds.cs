namespace Fenvatec.Farm
{
  /// <summary>
  /// Game speeds that Clock.RateTime steps by.
  /// </summary>
  public enum ClockSpeeds
  {
    Normal,
    Fast,
    Hyper
  }
}
