/*
 * Event arguments pairing a reward's Type string with its double Amount.
 */
namespace GoogleMobileAds.Api
{
  using System;
  
  public class Reward : EventArgs
  {
    public string Type { get; set; }
    public double Amount { get; set; }
  }
  
}
