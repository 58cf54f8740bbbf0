using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;

/// <summary>
/// A message with up to two buttons, instantiated from a prefab under the screen's holder.
/// Pressing a button closes the box and hands its number (1 or 2) to the caller.
/// </summary>
public class MessageBox : MonoBehaviour
{
    public TMP_Text TitleText;
    public TMP_Text BodyText;
    public Button Button1;
    public Button Button2;

    Action<int> Answered;

    public void Open(string Title, string Text, Action<int> Answer, string Button1Label, string Button2Label)
    {
        TitleText.text = Title;
        BodyText.text = Text;
        Answered = Answer;
        SetButton(Button1, Button1Label);
        SetButton(Button2, Button2Label);
    }

    // An empty label hides its button.
    void SetButton(Button Which, string Label)
    {
        Which.GetComponent<TMP_Text>().text = Label;
        Which.gameObject.SetActive(Label != string.Empty);
    }

    public void CLICK_Button1()
    {
        Close(1);
    }

    public void CLICK_Button2()
    {
        Close(2);
    }

    void Close(int Answer)
    {
        Destroy(gameObject);
        Answered(Answer);
    }
}
