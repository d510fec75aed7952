/// <summary>
/// Three album art identifiers numbered 0 to 2.
/// </summary>
public enum TrackAlbumArt
{
	IndieHeroDefault,
	DubFX_EverythinksARipple,
	DubFX_LiveOnTheStreet
};
