/*
 * Checks MySerial.LoadPort against the system's serial port names and the start index it picks.
 */
using System;
using System.IO.Ports;
using GpsSimulator;
using Xunit;

public class MySerialTests
{
    [Fact]
    public void LoadPortListsPortsAndPointsPastCom1()
    {
        string[] ports = MySerial.LoadPort();
        Assert.Equal(SerialPort.GetPortNames(), ports);
        // None but COM1 gives FindIndex -1, which Math.Max raises to 0.
        Assert.Equal(Math.Max(0, Array.FindIndex(ports, p => p != "COM1")), MySerial.InitIndex);
    }
}
