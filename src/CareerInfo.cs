/*
 * Inspector-assigned array of chapters, each a ChapterClass component.
 */
using UnityEngine;

public class CareerInfo : MonoBehaviour {

	public ChapterClass [] chapterClass;
}
