/*
 * Turns API responses and network failures into error popups. APIErrorCheck accepts a response
 * only when its status is 0; any other status, or -1 for a null response, goes to isAPIErrorCheck.
 * That method picks a message with getErrorDialogue and a return scene with getNextScene. It then
 * opens the matching ErrorWindow variant, or for currency and heart shortages the purchase
 * shortage window when a PurchaseController exists. NetWorkErrorCheck opens the network window
 * pointing back to Title.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using SimpleJSON;

namespace multi
{
    /// <summary>エラー系</summary>
    public class GameErrorProcess : MonoBehaviour
    {
        SceneState nextScene;

        /// <summary>APIエラー確認</summary>
        public bool APIErrorCheck(JSONNode data,SceneState nowScene, string form="",string api="")
        {
            // A missing response is treated as status -1, so the caller gets false and the popup
            // is chosen as for any other failing status.
            if (data == null) {
                isAPIErrorCheck(-1);
                return false;
            }
            // Logs the request alongside the response before the status test, so successful and
            // failed calls are both recorded.
            Debug.Log("Send Form :" + api + " " + form + "\n  API Result : " + data.ToString());
            if (data["status"].AsInt!= 0)
            {
                isAPIErrorCheck(data["status"].AsInt);
                return false;
            }
            return true;
        }
        /// <summary>通信エラー確認</summary>
        public void NetWorkErrorCheck(string error)
        {
            string _text = "通信エラーが発生しました";
            // Unity rich-text tags shrink and colour the second line; the Text component needs
            // rich text enabled for them to render.
            _text += "\n\n <size=\"20\"><color=\"teal\">通信環境の良い場所で再度接続してください</color></size> ";
            SceneDataManager.Instance.ErrorWindow.NetWorkErroWindowExecute(SceneState.Title, _text);
        }
        /// <summary>ステータスエラーエラー確認</summary>
        public void isAPIErrorCheck(int status)
        {
            // The return scene is derived from SceneLoadManager's current scene.
            SceneState now = SceneLoadManager.Instance.CurScene;
            string text = getErrorDialogue(status,now);
            switch (status)
            {
                // Maintenance shows its own fixed window; the text computed above is not used for
                // it.
                case (int)APIErrorCode.メンテナンス中:    SceneDataManager.Instance.ErrorWindow.MainteWindowExecute();     break;
                default:
                    switch (status) {
                        case (int)APIErrorCode.エビ不足:
                        case (int)APIErrorCode.ガチャエビ不足:
                            // Shortage codes open the purchase shortage window with 2 for the エビ
                            // codes, 1 for the crystal codes and 3 for ハート. Without a
                            // PurchaseController, the plain error window shows the text and
                            // returns to getNextScene's scene.
                            if(PurchaseController.purchaseController != null){
                                PurchaseController.purchaseController.createShortageWindow(2);
                            }
                            else{
                                SceneDataManager.Instance.ErrorWindow.ErrorWindowExecute(getNextScene(now), text);
                            }
                            break;
                        case (int)APIErrorCode.クリスタル不足:
                        case (int)APIErrorCode.ガチャクリスタル不足:
                        case (int)APIErrorCode.ハート回復クリスタル不足:
                        case (int)APIErrorCode.コンティニュークリスタル不足:
                            if(PurchaseController.purchaseController != null){
                                PurchaseController.purchaseController.createShortageWindow(1);
                            }
                            else{
                                SceneDataManager.Instance.ErrorWindow.ErrorWindowExecute(getNextScene(now), text);
                            }
                            break;
                        case (int)APIErrorCode.ハート不足:
                            if(PurchaseController.purchaseController != null){
                                PurchaseController.purchaseController.createShortageWindow(3);
                            }
                            else SceneDataManager.Instance.ErrorWindow.ErrorWindowExecute(getNextScene(now), text);
                            break;
                        case (int)APIErrorCode.引継IDエラー:
                        // These two codes open no popup here; the caller only sees the false
                        // result.
                        case (int)APIErrorCode.重複エラー: break;
                        case (int)APIErrorCode.イベント開催中ではない:
                        case (int)APIErrorCode.ガチャイベント開催中ではない:
                            // SceneState.None is passed as the return scene for event-period and
                            // transfer-ID errors, so their back button does not use getNextScene.
                            SceneDataManager.Instance.ErrorWindow.ErrorWindowExecute(SceneState.None, text);
                            break;
                        case (int)APIErrorCode.引継IDとユーザーIDに誤り:
                        case (int)APIErrorCode.間違った引継ID:
                            SceneDataManager.Instance.ErrorWindow.ErrorWindowExecute(SceneState.None, text);
                            break;
                        // Every other status, including the アイテム不足 codes that have their own text,
                        // uses the API window, whose retry button resends the backed-up requests.
                        default: SceneDataManager.Instance.ErrorWindow.APIErrorWindowExecute(getNextScene(now), text); break;
                    }
                    break;
            }
        }

        private string getErrorDialogue(int code,SceneState now)
        {
            string text = null;
            switch (code)
            {
                //引き継ぎ用・IDが違う(=ログインが違う)
                case (int)APIErrorCode.引継IDエラー: text = "引き継ぎ用のIDが間違っています。"; break;
                //引き継ぎ用IDとパスワードが間違っている 
                case (int)APIErrorCode.間違った引継ID: text = "引き継ぎ用のIDかパスワードが間違っています。"; break;
                //重複エラー
                case (int)APIErrorCode.重複エラー: text = "このIDは既に使われています。他のIDをご利用下さい。"; break;
                //引き継ぎ用・IDが違う(=ログインが違う)
                case (int)APIErrorCode.引継IDとユーザーIDに誤り: text = "引き継ぎ用のIDが間違っています。"; break;
                //エビ不足
                case (int)APIErrorCode.エビ不足:
                case (int)APIErrorCode.ガチャエビ不足: text = "エビが不足しています。"; break;
                //ガチャクリスタル不足
                case (int)APIErrorCode.クリスタル不足:
                case (int)APIErrorCode.ハート回復クリスタル不足:
                case (int)APIErrorCode.コンティニュークリスタル不足:
                case (int)APIErrorCode.ガチャクリスタル不足: text = "クリスタルが不足しています。"; break;
                //アイテム不足
                case (int)APIErrorCode.アイテム不足:
                case (int)APIErrorCode.ガチャアイテム不足: text = "アイテムが不足しています。"; break;
                //イベント
                case (int)APIErrorCode.イベント開催中ではない:
                case (int)APIErrorCode.ガチャイベント開催中ではない: text = "このイベントは現在開催期間中ではありません。"; break;
                case (int)APIErrorCode.ハート不足: text = "ハートが不足しています。";break;

                case (int)APIErrorCode.メンテナンス中: text = "メンテナンス中です。"; break;
                // Any code not listed above falls back to the generic retry message.
                default: text = "予期せぬエラーが発生しました。\n電波の良いところで再試行して下さい。"; break;
            }
            return text;
        }

        //エラー時のシーン送り
        private SceneState getNextScene(SceneState now)
        {
            // Example: an error in Game with isTutorial 0 returns Home, otherwise Map; an unlisted
            // scene returns Title when isTutorial is 0 and Home otherwise.
            SceneState scene = SceneState.None;
            switch (now){
                case SceneState.Game:
                    if(SceneDataManager.Instance.PlayerData.isTutorial == 0) scene = SceneState.Home;
                    else scene = SceneState.Map;
                    break;
                case SceneState.Home:       scene = SceneState.Title;                       break;
                case SceneState.UtageDialogue:     scene = SceneState.Home;     break;
                case SceneState.Novel:      scene = SceneState.ScenarioSelect;              break;
                case SceneState.ScenarioSelect: scene = SceneState.Home;                    break;
                case SceneState.Title:      scene = SceneState.Title;                       break;
                case SceneState.Map:        scene = SceneState.Home;                        break;
                default:
                    if (SceneDataManager.Instance.PlayerData.isTutorial == 0) scene = SceneState.Title;
                    else scene = SceneState.Home;
                    break;
            }
            return scene;
        }

        private void ApplicationQuitProcess()
        {
            UnityEngine.Application.Quit();
        }
    }
}
