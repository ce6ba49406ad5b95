using UnityEngine;

/// <summary>
/// Holds no logic; ChangeLanguage does nothing.
/// </summary>
public class LanguageController : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void ChangeLanguage()
    {

    }
}
