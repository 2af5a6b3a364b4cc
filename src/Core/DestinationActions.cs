/*
 * Retries an action and logs each failure that will be retried as a warning.
 */
using System;
using System.Threading;
using Net.Tortevik.Destination.Resources;

namespace Net.Tortevik.Destination.Core
{
    internal class DestinationActions
    {
         /// <summary>
         /// attempts holds one wait in milliseconds per try: {1000, 5000, 0} tries three times,
         /// sleeping 1 s and then 5 s, and an empty array never runs the action.
         /// </summary>
         internal static void AttemptAction(Action action, int[] attempts, IBackupDestination destination)
		{
			for (int i = 0; i < attempts.Length; i++)
			{
				try
				{					
					action();
					break;
				}
                catch (DestinationException x)
                {
                    // A CanAttempt value of false rethrows at once, as does a failure on the last
                    // try.
                    if (i >= attempts.Length - 1 || !x.CanAttempt)
                        throw;

					var logger = destination.Logger;
					logger.LogWarning(x);
					Thread.Sleep(attempts[i]);
					logger.LogInfo(Strings.TryingActionAgain);
                }
				catch (Exception x)
				{
				    if (i >= attempts.Length - 1)
						throw;

					var logger = destination.Logger;
					logger.LogWarning(x);
					Thread.Sleep(attempts[i]);
					logger.LogInfo(Strings.TryingActionAgain);
				}
			}
		}
    }
}
