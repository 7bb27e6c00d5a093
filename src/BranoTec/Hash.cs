/*
 * Declares a delegate type for handlers that take a sender and EventArgs.
 */
using System;
using System.Security.Cryptography;

namespace BranoTec
{
    public delegate void MinTrayBtnClickedEventHandler(object sender, EventArgs e);
}
