/*
 * Plays the player train's horn for as long as a pointer is held down on this object, and stops it
 * on release.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class HornButton :MonoBehaviour, IPointerDownHandler, IPointerUpHandler {
    void IPointerDownHandler.OnPointerDown(PointerEventData eventData) {
        Game.playerTrainManager.soundManager.soundHorn();
    }

    void IPointerUpHandler.OnPointerUp(PointerEventData eventData) {
        Game.playerTrainManager.soundManager.stopHorn();
    }
}
