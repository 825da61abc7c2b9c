/*
 * Parses a UTF-8 JSON atlas into its size and an ordered list of frames. Each frame keeps its
 * position in the atlas, its untrimmed source size and its trim offset. The frames entry must be a
 * JSON array.
 */
using System.Collections.Generic;
using LitJson;

namespace multi
{
	/// <summary>テクスチャアトラスのレイアウト (TexturePacker形式のJSON)</summary>
	public class TextureAtlasLayout
	{
		public int width;
		public int height;
		List<TextureLayout> frames = new List<TextureLayout>();

		public static TextureAtlasLayout loadJson(byte[] bytes)
		{
			string text = System.Text.Encoding.UTF8.GetString(bytes);
			JsonData json = JsonMapper.ToObject(text);
			TextureAtlasLayout layout = new TextureAtlasLayout();
			// These casts of LitJson data need integer values, and a missing key or a value of
			// another type throws.
			layout.width = (int)json["meta"]["size"]["w"];
			layout.height = (int)json["meta"]["size"]["h"];
			JsonData frames = json["frames"];
			for (int i = 0; i < frames.Count; i++)
			{
				JsonData f = frames[i];
				TextureLayout l = new TextureLayout();
				l.x = (int)f["frame"]["x"];
				l.y = (int)f["frame"]["y"];
				l.srcWidth = (int)f["sourceSize"]["w"];
				l.srcHeight = (int)f["sourceSize"]["h"];
				l.trimX = (int)f["spriteSourceSize"]["x"];
				l.trimY = (int)f["spriteSourceSize"]["y"];
				layout.frames.Add(l);
			}
			return layout;
		}

		/// <summary>
		/// Returns the internal list itself, so a caller that changes it changes the layout.
		/// </summary>
		public List<TextureLayout> getFrames()
		{
			return frames;
		}
	}

	/// <summary>アトラス内のひとつの画像</summary>
	public class TextureLayout
	{
		public int srcWidth;
		public int srcHeight;
		public int x;
		public int y;
		public int trimX;
		public int trimY;
	}
}
