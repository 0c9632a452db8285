/*
 * Lists the advert modes, Off and Simple, as a plain enum.
 */
namespace VelnoLia.TunnelRush
{
	public enum AdvertMode { Off, Simple }
}
