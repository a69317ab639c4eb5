/*
 * Shows one player's entry in a tournament display: a slot number, a coloured tag and a score,
 * plus a glow tween that restarts from its beginning on each update.
 */
using UnityEngine;

public class TournamentPlayerHolder : MonoBehaviour
{
	public UILabel		scoreLabel;
	public UILabel		nameLabel;
	public UILabel		slotNumber;
	public int			positions			= -1;
	public TweenAlpha 	glowTween;
	public GameObject	mainPlayerGlow;

	public void SetSlot(int num) 
	{
		slotNumber.text = num.ToString();
	}

	public void SetInfo(int pos, string score, Color color)
	{
		positions = pos;
		// Positive positions show as "P3:"; zero or the default -1 shows "ME:".
		nameLabel.text = pos > 0 ? "P" + positions + ":" : "ME:";
		scoreLabel.text = score;
		nameLabel.color = color;
	}

	public void PlayUpdateGlow()
	{
		glowTween.Reset();
		glowTween.Play(true);
	}

	public void PlayerGlowSetActive(bool isActive)
	{
		NGUITools.SetActive(mainPlayerGlow, isActive);
	}
}
