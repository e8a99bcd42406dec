/*
 * A list entry for one ikemen: the list builder sets its Id, name and star row, and either a
 * thumbnail loaded by file name from Resources or a hidden image.
 */
using Jallavik.Utils;
using UnityEngine;
using UnityEngine.UI;

public class IkemenItem : BaseMonoBehaviour
{
    [SerializeField]
    private Text _text = default;

    [SerializeField]
    private Image _image;

    [SerializeField]
    private GameObject _stars = default;

    public int Id { get; set; }

    public void SetText(string value)
    {
        _text.GetComponent<Text>().text = value;
    }

    public void SetImage(string file_path)
    {
        Sprite sprite = Resources.Load<Sprite>("Textures/Ikemen/ikemen_thumb/" + file_path);
        _image.GetComponent<Image>().sprite = sprite;
    }

    public void SetNoImage()
    {
        _image.enabled = false;
    }

    public void SetStars(int count)
    {
        // Requires a Stars component on the _stars object; the count goes straight to SetStar in
        // StarOnly mode.
        _stars.GetComponent<Stars>().SetStar(count, Stars.Mode.StarOnly);
    }
}
