using UnityEngine;
using TMPro;
public class WarningUIController : MonoBehaviour
{
    public TextMeshProUGUI distanceText;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    public void Destroy()
    {
        Destroy(gameObject);
    }
}
