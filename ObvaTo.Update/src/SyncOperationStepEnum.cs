/*
 * Sync stages in declared order; DbUpdateHelper_1_20 and DbUpdateHelper_1_21 act only at
 * AfterRemoveTriggersAndKeys.
 */
namespace ObvaTo.Update
{
  public enum SyncOperationStepEnum
  {
    Prepare,
    BeforeRemoveTriggersAndKeys,
    AfterRemoveTriggersAndKeys,
    AfterCreateTriggersAndKeys
  }
}
