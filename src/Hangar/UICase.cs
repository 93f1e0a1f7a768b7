/*
 * Shows a case's icon and a localized hint label, looked up by name or by id; the label key is the
 * case name with _hint appended.
 */
using UnityEngine;
using UnityEngine.UI;
using Dordevel;

namespace Hangar
{
    public class UICase : MonoBehaviour
    {
        [SerializeField] private Image icon;
        [SerializeField] private LocalizeText label;

        private Case caseInfo;

        public void SetCase(string caseName)
        {
            caseInfo = Data.CaseList.GetCase(caseName);
            // When the lookup finds nothing, the view keeps its previous icon and label.
            if (caseInfo != null)
            {
                UpdateView();
            }
        }
        public void SetCase(int caseId)
        {
            caseInfo = Data.CaseList.GetCase(caseId);
            if (caseInfo != null)
            {
                UpdateView();
            }
        }

        private void UpdateView()
        {
            // Either reference may be left unassigned; each is updated only if present.
            if (icon && caseInfo != null)
            {
                icon.sprite = caseInfo.Icon;
            }
            
            if (label && caseInfo != null)
            {
                label.ID = caseInfo.Name + "_hint";
            }

        }
    }
}
