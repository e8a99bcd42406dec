/*
 * Shows the root TotalScoreRoot's AdditionalScore with thousands separators, so 12345 displays as
 * "12,345".
 */
using UnityEngine;
using UnityEngine.UI;
using Jallavik.Utils;

[RequireComponent(typeof(Text))]
public class AdditionalScoreText : MonoBehaviour
{
    [SerializeField]
    bool isHighScore = false;

    Text _scoreText;

    void Start()
    {
        _scoreText = GetComponent<Text>();
        _scoreText.text = string.Format("{0:#,0}", transform.root.GetComponent<TotalScoreRoot>().AdditionalScore);
    }
}
