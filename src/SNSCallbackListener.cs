/*
 * Receives share results as named messages: Awake names this GameObject from a serialized field so
 * callbacks can address it, and reads the share reward from master data, defaulting to 5000.
 * Success badges the share button and, when enabled, shows the reward against the stored total
 * score; failure re-enables the button.
 */
using UnityEngine;
using UnityEngine.UI;
using Jallavik.Data;
using Jallavik.Utils;
using System.Linq.Expressions;


/// <summary>
/// NOTE: iOS はシーンを切り替えてもコールバックメッセージが勝手に呼ばれないので、シーン一つに対して一個配置してください
/// </summary>
public class SNSCallbackListener : MonoBehaviour {

    [SerializeField]
    string _name;
    private int InsentiveScore { get; set; }
    private static System.Action cr;


    private void Awake ()
    {
        gameObject.name = _name;
        InsentiveScore = DataController.GetPropertyFromMasterData (typeof (SNSCallbackListener), () => InsentiveScore, defaultValue: 5000 );
    }

    [SerializeField] bool isInsentiveActive = true;

    public void OnCompleteShare (string info)
    {
        Debug.Log ("OnCompleteShare");
        // Looks the button up by its instantiated clone name; if none exists, Find returns null
        // and this call throws.
        GameObject.Find ("ButtonShareImage(Clone)").SendMessage ("SetBadge");

        if ( isInsentiveActive )
        {
            TotalScoreRoot.CreateInstance (
                InsentiveScore, 
                DataController.GetPropertyFromMasterData<int> ("GameResultRoot", "TotalScore", defaultValue: 0),
                () => {  Debug.Log ( "totall score canvas closed @shareimageinsentive" ); }
            );
        }
    }

    public void OnFailedShare (string info)
    {
        Debug.Log ("OnFailedShare");
        SetButtonInteractive (true);
    }

    void SetButtonInteractive (bool isActive)
    {
        GameObject.Find ("ButtonShareImage(Clone)").GetComponent<CheckBadgeSetter> ().SetInteractable (isActive);
    }
}
