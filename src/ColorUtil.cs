/// <summary>
/// Wraps NGUI's hex encoding of a colour in square brackets, the form NGUI labels read as an inline
/// colour tag.
/// </summary>
public static class ColorUtil
{
	public static string NGUITaggedEncodedColor( UnityEngine.Color c )
	{
		return "[" + NGUIText.EncodeColor( c ) + "]"; 
	}
}
