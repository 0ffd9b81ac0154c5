using System.Collections;

/// <summary>
/// The home button's confirmation: each registered check is asked in turn and answers through its
/// callback, at once or later; the first refusal stops here, and when all agree the screens close
/// and the player goes back home.
/// </summary>
public partial class GUI_TownB_MainContentController
{
    /// <summary>Whether closing the contents goes back home (Home.ShowDefenseContent sets it for the defense editor it opens).</summary>
    public bool _isHomeOpenContent { get { return backHomeFlag; } set { backHomeFlag = value; } }

    IEnumerator checkBackHomeCoroutine()
    {
        foreach (var check in backHomeChecks.ToArray()) {
            var answered = false;
            var agreed = false;
            check((b) => {
                agreed = b;
                answered = true;
            });

            while (!answered) {
                yield return null;
            }

            if (!agreed) {
                yield break;
            }
        }

        backHomeFlag = true;
        Close();
    }
}
