/*
 * Picks one sprite at random from hintGraphisc on wake and shows it in hintImage.
 */
using UnityEngine;
using UnityEngine.UI;

public class Hint : MonoBehaviour
{
    public Sprite[] hintGraphisc;
    public Image hintImage;

	private void Awake()
	{
        int index = Random.Range(0, hintGraphisc.Length);
        hintImage.sprite = hintGraphisc[index];
    }

}
