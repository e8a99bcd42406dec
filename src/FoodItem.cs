/*
 * A list entry for one food: the list builder sets its Id, zero-padded number and name, and either
 * a thumbnail loaded from Resources or a hidden image.
 */
using Jallavik.Utils;
using UnityEngine;
using UnityEngine.UI;

public class FoodItem : BaseMonoBehaviour
{
    [SerializeField]
    private Text _number;

    [SerializeField]
    private Text _text = default;

    [SerializeField]
    private Image _image;

    public int Id { get; set; }

    public void SetText(string value)
    {
        _text.GetComponent<Text>().text = value;
    }

    public void SetNumber(int number)
    {
        // D3 pads to at least three digits, so 7 becomes 007, while 1234 stays 1234.
        _number.GetComponent<Text>().text = string.Format("{0:D3}", number);
    }

    public void SetImage(string file_path)
    {
        Sprite sprite = Resources.Load<Sprite>("Textures/Sugomen/sugomen_thumb/" + file_path);
        _image.GetComponent<Image>().sprite = sprite;
    }

    public void SetNoImage()
    {
        _image.enabled = false;
    }
}
