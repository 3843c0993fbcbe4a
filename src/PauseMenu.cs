/*
 * Declares a UIMenu subclass that adds no fields or behavior.
 */
using Cydalor.Core.UI;
using UnityEngine;

public class PauseMenu : UIMenu {

}
