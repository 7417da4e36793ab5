using System;

/// <summary>
/// Modal screen that shows a short line of text over the game, such as a tutorial prompt.
/// </summary>
public class UITextInfoModal : UIScreenManager.UIScreen
{
    public static void CreateModal(string p_text, bool p_blockInput)
    {
        throw new NotImplementedException();
    }

    public static void CreateModal(string p_text, float p_delay, bool p_blockInput)
    {
        throw new NotImplementedException();
    }
}
