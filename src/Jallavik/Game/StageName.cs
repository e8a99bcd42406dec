/*
 * A singleton holding the stage name label: SetText writes straight into the serialized Text, and
 * stage_ is not read here.
 */
using UnityEngine;
using Jallavik.Utils;
using Jallavik.Data;
using System.Linq.Expressions;
using UnityEngine.UI;


namespace Jallavik.Game
{
    /// <summary>
    /// ステージ名の表示
    /// </summary>
    public class StageName : SingletonMonoBehaviour<StageName>
    {
        [SerializeField]
        Text text_;
        public string stage_;

        public void SetText(string name)
        {
            text_.text = name;
        }
    }
}
