/*
 * Switches Live2D part visibility from a pose definition, where each group lists alternative parts
 * and one part per group is shown, chosen by which part's parameter is nonzero. LoadCustom builds
 * the pose from JSON text. initModel sets opacities instantly for a fresh model. Per-frame updates
 * go through either updateParamNoFade or updateParamCustom, which fades using the time since the
 * previous update. Both update paths share lastTime, so a no-fade update keeps the next faded
 * update from seeing a stale, large delta.
 */
using live2d;
using live2d.framework;
using System.Collections.Generic;
using UnityEngine;

namespace Utage
{
	/// <summary>
	/// Live2Dパーツ切り替え用クラス
	/// </summary>
	public class Live2DPose : L2DPose
	{
		//前回モーション更新した時間
		long lastTime;
		
		//更新処理
		/// <param name="model">モデルの指定</param>
		public new void updateParamCustom(ALive2DModel model)
		{
			if(model == null)
				return ;
			
			long curTime = UtSystem.getUserTimeMSec();
			// Example: lastTime 1000 and curTime 1033 give 0.033 seconds.
			float deltaTimeSec = ((lastTime != 0) ? (curTime - lastTime) : 0) / 1000.0f;
			
			// 追加 timeSecがマイナスにならないように補正
			if( deltaTimeSec < 0 )deltaTimeSec = 0 ;
			
			lastTime = curTime ;
			
			for(int i=0; i < partsGroupList.Count; i++)
			{
				normalizePartsOpacityGroup(model, partsGroupList[i], deltaTimeSec);
				copyOpacityOtherParts(model, partsGroupList[i]) ;
			}
		}

		//初期モデルでの初期化
		/// <param name="model">モデルの指定</param>
		public void initModel(ALive2DModel model)
		{
			if(model == null) return ;

			initParam(model);
			
			//フェードしない
			for(int i=0;i<partsGroupList.Count;i++)
			{
				normalizePartsOpacityGroupNoFade(model , partsGroupList[i]);
				copyOpacityOtherParts(model , partsGroupList[i]);
			}
		}

		//フェードしない更新処理
		public void updateParamNoFade(ALive2DModel model)
		{
			if(model == null)return ;
			
			//フェードしない
			for(int i=0;i<partsGroupList.Count;i++)
			{
				normalizePartsOpacityGroupNoFade(model , partsGroupList[i]);
				copyOpacityOtherParts(model , partsGroupList[i]);
			}
			
			lastTime = UtSystem.getUserTimeMSec() ;
		}
		
		//フェードしない場合の「合わせ」処理
		public void normalizePartsOpacityGroupNoFade(ALive2DModel model, L2DPartsParam[] partsGroup)
		{
			// Keeps the first part whose parameter is nonzero, because a later nonzero one hits
			// the break; parameters 0, 1, 1 select index 1.
			int visibleParts=-1;
			for(int i=0; i<partsGroup.Length;i++)
			{
				int partsIndex=partsGroup[i].partsIndex ;
				int paramIndex=partsGroup[i].paramIndex ;
				
				if(partsIndex < 0)
					continue;
				
				if( model.getParamFloat(paramIndex) != 0.0f )
				{
					if(visibleParts >= 0)
					{
						break;
					}
					
					visibleParts=i;
				}
			}
			
			// When no parameter is nonzero, the group's first part is shown.
			if(visibleParts < 0){visibleParts=0 ;}
			
			for(int i=0;i<partsGroup.Length;i++)
			{
				int partsIndex=partsGroup[i].partsIndex ;
				
				if(partsIndex < 0)
					continue;
				
				if(visibleParts == i)
				{
					model.setPartsOpacity(partsIndex, 1.0f );
				}
				else 
				{
					model.setPartsOpacity(partsIndex, 0.0f );
				}
			}
		}
		public static Live2DPose LoadCustom(string buf) 
		{
			return LoadCustom(buf.ToCharArray());
		}

		/// <param name="buf">モデルファイルのテキスト</param>		
		public static Live2DPose LoadCustom(char[] buf) 
		{
			Live2DPose ret = new Live2DPose();

			Value json = Json.parseFromBytes(buf);
			
			// fade_in is optional, while parts_visible below is read without any check.
			if (json.getMap(null).ContainsKey("fade_in")) {
				ret.fadeInMS = json.get("fade_in").toInt();
			}
			
			List<Value> partsGroups =json.get("parts_visible").getVector(null);
			
			for(int pi = 0, pungen=partsGroups.Count ;pi <pungen;pi++)
			{
				Value partsGroup = partsGroups[pi];
				
				List<Value> partss = partsGroup.get("group").getVector(null);
				int partsNum = partss.Count;
				L2DPartsParam[] l2dPartss = new L2DPartsParam[partsNum];
				for (int j = 0; j < partsNum; j++) {
					Value parts = partss[j];
					
					L2DPartsParam l2dParts = new L2DPartsParam(parts.get("id").toString());
					l2dPartss[j] = l2dParts;
					
					// link is optional; each linked id becomes its own parameter in this part's
					// link list.
					if(parts.getMap(null).ContainsKey("link") == false) continue;
					
					List<Value> l = parts.get("link").getVector(null);
					int jn = l.Count;
					l2dParts.link = new List<L2DPartsParam>() ;
					for (int jl = 0; jl < jn; jl++) {
						L2DPartsParam l2dParam = new L2DPartsParam(l[jl].toString()) ;
						l2dParts.link.Add(l2dParam);
					}
				}
				
				ret.addPartsGroup(l2dPartss);
			}
			
			return ret;
		}
	}
}
