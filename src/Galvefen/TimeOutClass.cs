using System;

namespace Galvefen
{
    /// <summary>
    /// Starts timing when it is made; IsTimeOut tells whether the given number of seconds has
    /// passed since then.
    /// </summary>
    public class TimeOutClass
    {
        private DateTime start = DateTime.Now;

        public bool IsTimeOut(int seconds)
        {
            return (DateTime.Now - start).TotalSeconds >= seconds;
        }
    }
}
