/*
 * Start runs as a coroutine: it logs 1, waits one second, logs 2 through 10 within a single frame,
 * logs 10 again, yields one frame and ends.
 */
using UnityEngine;
using System.Collections;

public class Yieldfun : MonoBehaviour {

    int i;

    IEnumerator Start()
    {
        i++;
        Debug.Log("" + i);

        yield return new WaitForSeconds(1f);

        while (i != 10 )
        {
            i++;
            Debug.Log("" + i);

            if (i == 10)
            {
                
                
                Debug.Log("" + i);
                yield return null;
            }
        }
    }
}
