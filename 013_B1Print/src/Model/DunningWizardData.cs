namespace B1Print.Model
{
    /// <summary>
    /// The dunning wizard run (form 60014) a letter without a form belongs to.
    /// </summary>
    public class DunningWizardData
    {
        public DunningWizardData(int wizardId, string wizardName)
        {
            WizardId = wizardId;
            WizardName = wizardName;
        }

        public int WizardId { get; private set; }
        public string WizardName { get; private set; }
    }
}
