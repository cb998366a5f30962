/*
 * After four seconds, writes the screen size as, for example, "720 x 1280" into the sibling Text.
 */
using UnityEngine;
using System.Collections;

public class S : MonoBehaviour
{

    IEnumerator Start()
    {
        yield return new WaitForSeconds(4);
        GetComponent<UnityEngine.UI.Text>().text = Screen.width.ToString() + " x " + Screen.height.ToString();
    }
}
