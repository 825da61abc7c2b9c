using System.Collections.Generic;
using SimpleJSON;

namespace multi
{
	/// <summary>Live2Dのテクスチャアトラス (TexturePacker形式のjson) の配置</summary>
	public class TextureAtlasLayout
	{
		public int width;
		public int height;

		private List<TextureLayout> frames = new List<TextureLayout>();

		/// <summary>jsonを読む。frames は配列でもハッシュでもよい</summary>
		public static TextureAtlasLayout loadJson(byte[] bytes)
		{
			TextureAtlasLayout layout = new TextureAtlasLayout();
			JSONNode json = JSON.Parse(System.Text.Encoding.UTF8.GetString(bytes));
			layout.width = json["meta"]["size"]["w"].AsInt;
			layout.height = json["meta"]["size"]["h"].AsInt;
			JSONNode frames = json["frames"];
			for (int i = 0; i < frames.Count; i++)
			{
				JSONNode f = frames[i];
				TextureLayout l = new TextureLayout();
				l.x = f["frame"]["x"].AsInt;
				l.y = f["frame"]["y"].AsInt;
				l.srcWidth = f["sourceSize"]["w"].AsInt;
				l.srcHeight = f["sourceSize"]["h"].AsInt;
				l.trimX = f["spriteSourceSize"]["x"].AsInt;
				l.trimY = f["spriteSourceSize"]["y"].AsInt;
				layout.frames.Add(l);
			}
			return layout;
		}

		public List<TextureLayout> getFrames()
		{
			return frames;
		}
	}

	/// <summary>アトラスの中の一枚</summary>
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
