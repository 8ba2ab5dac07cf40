/*
 * A trigger action that moves keyboard focus to its target control, and only writes a debug line
 * when no target is set.
 */
using System.Diagnostics;
using System.Windows.Controls;
using System.Windows.Interactivity;

namespace SnsPro.Utils
{
   public class SetFocusTrigger : TargetedTriggerAction<Control>
    {
        protected override void Invoke(object parameter)
        {
            if(Target == null)
            {
                Debug.WriteLine("Target == null");
            }
            else
                Target.Focus();
        }
    }
}
