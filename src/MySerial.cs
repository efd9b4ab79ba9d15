/*
 * Lists the machine's serial port names and records, in the shared static InitIndex, the index of
 * the first port not named COM1.
 */
using System;
using System.IO.Ports;

namespace GpsSimulator
{
    public class MySerial
    {
        static public int InitIndex;

        /// <summary>
        /// シリアルポート一覧取得
        /// </summary>
        /// <returns></returns>
        static public string[] LoadPort()
        {
            //SerialPortを使用するためにusing System.IO.Ports;の追加が必要。
            InitIndex = 0;
            for (var i = 0; i < SerialPort.GetPortNames().Length; i++)
            {
                // Ports COM1 and COM3 give InitIndex 1; an empty list or only COM1 leaves 0.
                if (String.Compare(SerialPort.GetPortNames()[i], "COM1") != 0)
                {
                    InitIndex = i;
                    break;
                }
            }

            return SerialPort.GetPortNames();
        }
    }
}
