/*
 * Callback signature taking elapsed milliseconds and an unsubscribe flag passed by reference.
 */
namespace Rise_of_the_Sava_Savanovic.Components
{
    public delegate void GameTimerEventListener(double elapsedMilliseconds, ref bool unsubscribe);
}
