/*
 * Contract for controlling a client remotely: key, click, double-click, touch and swipe input each
 * report success as a bool, and the client also returns screen image bytes and activity text.
 */
using System;
using System.Drawing;

namespace NUtility {
    public interface IClientControl {
        bool ClientKeyPress(System.Windows.Forms.Keys key);
        bool ClientClick(Point point);
        bool ClientDblClick(Point point);
        byte[] ClientGetScreenImage();
        String ClientGetActivity(String format);
        bool ClientTouchDown(Point point);
        bool ClientTouchMove(Point point);
        bool ClientTouchUp(Point point);
        bool ClientSwipe(String swipe);
    }
}
