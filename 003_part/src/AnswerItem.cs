/*
 * Serializable answer entry with a sprite name, a description and an id that defaults to -1.
 */
using System;

[Serializable]
public class AnswerItem {
    public string spriteName = string.Empty;
    public string description;
    public int answerId = -1;
    public AnswerItem() {
    }
}
