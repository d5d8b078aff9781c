/*
 * Runs a pause panel that reports how many photos were taken, their total impressions and how many
 * remain. Escape first closes an open photo breakdown and tucks any focused photo. Only when no
 * breakdown is open, and HUDModeManager.currentScene is above 0, does Escape toggle the panel.
 * Once every photo slot is filled, Update closes the panel if it is open and ignores Escape, since
 * the end-game screen takes over at that point.
 */
using TMPro;
using UnityEngine;

public class ESCMenu : MonoBehaviour
{
    private bool isShown;
    /// <summary>
    /// Set in Awake, so other scripts should read it only after Awake has run.
    /// </summary>
    public static ESCMenu instance;
    
    public GameObject wrapper;
    public TextMeshProUGUI info;
    
    private void Awake() {
        instance = this;
    }

    private void Start() {
        wrapper.SetActive(false);
        isShown = false;
    }

    private void Update() {
        if (PhotoUI.instance.currentPhotos == PhotoUI.instance.photoCount) {
            if (isShown) ToggleEscMenu();
            return;
        }
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (PhotoInfoUI.isActive) {
                foreach (PhotoInstance photo in PhotoUI.instance.photos)
                {
                    if (photo.state == PhotoUIState.focused)
                    {
                        photo.ChangeState(PhotoUIState.tucked);
                    }
                }
                
                PhotoInfoUI.instance.Hide();
            } else if (HUDModeManager.currentScene > 0) {
                ToggleEscMenu();
            }
        }
    }

    public void ToggleEscMenu() {
        if (isShown)
        {
            wrapper.SetActive(false);
            isShown = false;
        } else if (!isShown) {
            // Opening is refused when all slots are full, which matches the guard in Update.
            if (PhotoUI.instance.currentPhotos == PhotoUI.instance.photoCount) return;
            
            wrapper.SetActive(true);
            isShown = true;

            int totalPhotos = PhotoUI.instance.photoCount;
            int currentPhotos = PhotoUI.instance.currentPhotos;
            int totalScores = PhotoManager.totalTotalScore;
            
            // With 6 slots and 4 taken, the last sentence reads "You have 2 photos left until you
            // run out.". When exactly one is left, the singular sentence is used instead.
            info.text = string.Format("You took {0} photos!\n", currentPhotos) +
                string.Format("They are worth a total of <nobr><color=\"green\">{0}</color> impressions!</nobr> ", totalScores) +
                "\n\n" +
                (totalPhotos - currentPhotos == 1 ? "You have 1 photo left." : string.Format("You have {0} photos left until you run out.", totalPhotos - currentPhotos)) +
                "\n\nGo take some more!";
        }
    }
}
