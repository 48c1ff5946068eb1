using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class DropdownSample : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI text;
    [SerializeField] private TMP_Dropdown dropdownWithoutPlaceholder; //This one does not have a placeholder value
    [SerializeField] private TMP_Dropdown dropdownWithPlaceholder;

    //Can be called with a button click
    public void OnButtonClick()
    {
        // Only the placeholder dropdown is checked; a value of -1 there is treated as no selection
        // and shows the error text.
        text.text = dropdownWithPlaceholder.value > -1 ? "Selected values:\n" + dropdownWithoutPlaceholder.value + " - " + dropdownWithPlaceholder.value : "Error: Please make a selection";
    }
}
