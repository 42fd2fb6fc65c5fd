/*
 * Holds the description label and the accept and reject buttons of an ally request row.
 */
using iGUI;

public class AllyRequestListSmartElements : Elements
{
	public iGUILabel DescriptionLabel;
	public iGUIButton AcceptButton;
	public iGUIButton RejectButton;
	
	public AllyRequestListSmartElements()
	{}
}
