/// <summary>Manages which sprite atlas a sprite is spawned from.</summary>
public enum SpriteDict
{
	/// <summary>
	/// None is 0 and there is no Length member; the names are matched by position, so inserting a
	/// member renumbers every atlas after it.
	/// </summary>
	None,
	/// <summary>Sprite in size 512x512</summary>
	d512,
	/// <summary>Sprite in size 512x512, dictionary named d512_512</summary>
	d512_512,
	/// <summary>Sprite in size 1024x1024</summary>
	d1024,
	/// <summary>Sprite in size 1024x1024, dictionary named d1024_1024</summary>
	d1024_1024,
	/// <summary>Sprite in size 1024x1024, dictionary named d1024_1024_512</summary>
	d1024_1024_512,
	/// <summary>Sprite in size 1024x1024, dictionary named d1024_512</summary>
	d1024_512,
	/// <summary>Sprite in size 1024x1024, dictionary named d1024_1024_1024_1024</summary>
	d1024_1024_1024_1024,
	/// <summary>Sprite in size 1024x1024, dictionary named d1024_1024_256</summary>
	d1024_1024_256,
	/// <summary>Sprite in size 1024x1024, dictionary named d1024_1024_1024</summary>
	d1024_1024_1024,
	/// <summary>Sprite in size 128x128, dictionary named d128_128</summary>
	d128_128,
	/// <summary>Sprite in size 64x64</summary>
	d64,
	/// <summary>Sprite in size 128x128</summary>
	d128,
}
