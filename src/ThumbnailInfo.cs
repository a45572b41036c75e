/*
 * Component holding a single thumbnail Sprite.
 */
using UnityEngine;

public class ThumbnailInfo : MonoBehaviour
{
    public Sprite thumbnail;
}
