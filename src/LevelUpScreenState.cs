/*
 * State that hosts LevelUpScreenView and returns true from IsPreLogin.
 */
using UnityEngine;
using iGUI;
using Protos;

public class LevelUpScreenState : ScreenState<LevelUpScreenView>
{
	public override bool IsPreLogin()
	{
		return true;
	}
}
