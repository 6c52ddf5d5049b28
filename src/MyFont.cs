/*
 * On Awake, parses the glyph data in m_data into a BMFont and copies each glyph into a
 * CharacterInfo on m_myFont, turning pixel positions into fractions of the texture size.
 */
using UnityEngine;

public class MyFont : MonoBehaviour {

	public Font m_myFont;

	public TextAsset m_data;

	private BMFont mbFont = new BMFont();

	void Awake (){
	
		BMFontReader.Load( mbFont, m_data.name, m_data.bytes );
		
		CharacterInfo[] mChars = new CharacterInfo[mbFont.glyphs.Count];

		for (int i=0; i<mbFont.glyphs.Count; i++) {
			
			var g = mbFont.glyphs[i];
			var c = new CharacterInfo();
			c.index = g.index;
			c.uv.x = (float)g.x / (float)mbFont.texWidth;
			// Pixel y is measured from the texture top, so uv.y starts at 1 minus it and the
			// height below is negative to run downward.
			c.uv.y = 1 - (float)g.y / (float)mbFont.texHeight;
			c.uv.width = (float)(g.width) / (float)mbFont.texWidth;
			c.uv.height = -1 * (float)g.height / mbFont.texHeight;
			c.vert.x = (float)g.offsetX;
			c.vert.y = 0;
			c.vert.width = g.width;
			c.vert.height = g.height;
			c.width = g.advance;
			mChars[i] = c;
		}
		m_myFont.characterInfo = mChars;
	}
}
