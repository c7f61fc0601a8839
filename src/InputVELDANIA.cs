using UnityEngine;

/// <summary>
/// The game's input: gamepad buttons and axes by name, keys by code. "Jump" and "Attack" also answer to the keys
/// bound in the options. GameManager.LastInput records whether the last input came from the pad (0) or the
/// keyboard (1).
/// </summary>
public static class InputVELDANIA
{
    public static bool AnyKeyDown
    {
        get { return Input.anyKeyDown; }
    }

    public static float GetAxis(string axisName)
    {
        return Input.GetAxis(axisName);
    }

    public static bool GetButton(string buttonName)
    {
        if (Input.GetButton(buttonName))
        {
            return FromPad();
        }
        KeyCode key = BoundKey(buttonName);
        return key != KeyCode.None && Input.GetKey(key) && FromKeyboard();
    }

    public static bool GetButtonDown(string buttonName)
    {
        if (Input.GetButtonDown(buttonName))
        {
            return FromPad();
        }
        KeyCode key = BoundKey(buttonName);
        return key != KeyCode.None && Input.GetKeyDown(key) && FromKeyboard();
    }

    public static bool GetKeyDown(KeyCode key)
    {
        return Input.GetKeyDown(key) && FromKeyboard();
    }

    private static KeyCode BoundKey(string buttonName)
    {
        if (buttonName == "Jump")
        {
            return GameManager.Instance.jumpKey;
        }
        if (buttonName == "Attack")
        {
            return GameManager.Instance.attackKey;
        }
        return KeyCode.None;
    }

    private static bool FromPad()
    {
        GameManager.Instance.LastInput = 0;
        return true;
    }

    private static bool FromKeyboard()
    {
        GameManager.Instance.LastInput = 1;
        return true;
    }
}
