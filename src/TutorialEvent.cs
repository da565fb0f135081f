/*
 * Marks a game object with one of five tutorial event kinds, held in a public field.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Localization.Settings;
using UnityEngine.Localization.Tables;

public class TutorialEvent : MonoBehaviour
{
    public enum TutoEventEnum {
        CHANGE_COLOR, TONGUE, MOVE, CONFUSION, SLOW
    }

    public TutoEventEnum tutoEvent;
}
