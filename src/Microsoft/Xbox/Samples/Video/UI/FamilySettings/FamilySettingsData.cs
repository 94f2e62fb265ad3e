/*
 * Carries what the family settings page needs as navigation data: the program being checked and
 * two flags about how the page was reached and how a cancel should be treated. The two-argument
 * constructor leaves IsCancelSameAsFailed false, and the three-argument one sets it explicitly.
 */
using System;
using Microsoft.Xbox.Samples.Video.Models;

namespace Microsoft.Xbox.Samples.Video.UI.FamilySettings
{
    public class FamilySettingsData
    {
        public FamilySettingsData(ProgramModel model, bool isNavigatingFromPlayer)
        {
            this.ProgramModel = model;
            this.IsNavigatingFromPlayer = isNavigatingFromPlayer;
            this.IsCancelSameAsFailed = false;
        }

        public FamilySettingsData(ProgramModel model, bool isNavigatingFromPlayer, bool isCancelSameAsFailed)
        {
            this.ProgramModel = model;
            this.IsNavigatingFromPlayer = isNavigatingFromPlayer;
            this.IsCancelSameAsFailed = isCancelSameAsFailed;
        }

        public ProgramModel ProgramModel { get; set; }
        public Boolean IsNavigatingFromPlayer { get; set; }
        public Boolean IsCancelSameAsFailed { get; set; }
    }
}
