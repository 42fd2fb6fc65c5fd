internal class SetElementToWhiteOnMouseOutAction : iGUI.iGUIAction
{
  public SetElementToWhiteOnMouseOutAction()
    : base()
  {
  }

  public override void act(iGUI.iGUIElement caller)
  {
    // Sets the calling element's background colour to white whenever the action runs.
    caller.backgroundColor = UnityEngine.Color.white;
  }
}
