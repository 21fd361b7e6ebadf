/*
 * Requests EndUser/Registration.aspx through the shared web host and reads what the page puts on a
 * private message queue. The queue is emptied first and three registration ids are requested. The
 * two messages that follow are then decoded byte by byte: fixed header fields, then a 2048-byte
 * pipe-separated record starting at offset 32.
 */
using System;
using System.IO;
using System.Messaging;
using System.Runtime.InteropServices;
using System.Text;
using Xunit;

namespace NetNet.Tests
{
    [Collection("WebHost")]
    public class EndUserRegistrationTests
    {
        private const string C_S_QUEUE = @".\private$\odinuserupload";
        private readonly WebHostRunner runner;

        public EndUserRegistrationTests(WebHostFixture fixture)
        {
            // Set before any MessageQueue call so that Mono's System.Messaging uses the named
            // RabbitMQ provider for the queue work below.
            Environment.SetEnvironmentVariable("MONO_MESSAGING_PROVIDER", "Mono.Messaging.RabbitMQ.RabbitMQMessagingProvider,Mono.Messaging.RabbitMQ");
            runner = fixture.Runner;
        }

        private static byte[] Receive(MessageQueue mq)
        {
            // Waits up to ten seconds; a timeout throws and fails the test.
            Message msg = mq.Receive(TimeSpan.FromSeconds(10));
            Assert.Equal("VTS", msg.Label);
            MemoryStream ms = new MemoryStream();
            // Rewound so the copy starts at byte 0, whatever position the stream was left at.
            msg.BodyStream.Position = 0;
            msg.BodyStream.CopyTo(ms);
            return ms.ToArray();
        }

        [Fact]
        public void RegistrationMessageReachesTheODINQueue()
        {
            MessageQueue mq = MessageQueue.Exists(C_S_QUEUE) ? new MessageQueue(C_S_QUEUE) : MessageQueue.Create(C_S_QUEUE);
            // Receives with a short timeout until one call throws. This leaves only this test's
            // messages for Receive to read.
            try { while (true) mq.Receive(TimeSpan.FromMilliseconds(200)); } catch (Exception) { } // what earlier runs left
            Assert.Contains("NEWUSER1 sent to ODIN", runner.Get("EndUser/Registration.aspx", "RegistrationId=NEWUSER1").Body);
            Assert.Contains("NEWUSER2 sent to ODIN", runner.Get("EndUser/Registration.aspx", "RegistrationId=NEWUSER2").Body);
            // NOSUCH is only expected to answer not found; the test then reads just two messages,
            // for NEWUSER1 and NEWUSER2 in that order.
            Assert.Contains("NOSUCH not found", runner.Get("EndUser/Registration.aspx", "RegistrationId=NOSUCH").Body);

            byte[] arrMsg = Receive(mq);
            Assert.Equal(2080, arrMsg.Length);
            // The first four bytes hold seconds since 1 January 1980; the value must be no older
            // than two minutes before now.
            Assert.InRange(BitConverter.ToInt32(arrMsg, 0), (int)(DateTime.Now - new DateTime(1980, 1, 1)).TotalSeconds - 120, int.MaxValue);
            Assert.Equal(13100, BitConverter.ToInt16(arrMsg, 7));   // message code
            Assert.Equal(2080, BitConverter.ToInt16(arrMsg, 20));   // message length
            Assert.Equal(1, BitConverter.ToInt16(arrMsg, 26));      // upload type
            Assert.Equal(1, BitConverter.ToInt32(arrMsg, 28));      // message identifier
            // The header structure measures 26 bytes, so the upload type at offset 26 and the
            // identifier at 28 lie just past it.
            Assert.Equal(26, Marshal.SizeOf(typeof(LORVETRO.EndUserDetails.UserMSMQUpload).Assembly.GetType("LORVETRO.EndUserDetails.tagMessageHeader")));
            // The record's 2048 bytes are NUL-padded; trimming the NULs leaves the fields, the
            // first being the operation number 2.
            Assert.Equal("2|NEWUSER1|HO|Asha Kulkarni|Welcome1|4|4 Shivaji Park|Dadar|Mumbai|400028|9876543210|022-24440001|asha@example.com|A||",
                Encoding.ASCII.GetString(arrMsg, 32, 2048).TrimEnd('\0'));
            // a suspended registration (status 2) goes as operation 1, status S
            Assert.StartsWith("1|NEWUSER2|BR1|Ravi Deshmukh|", Encoding.ASCII.GetString(Receive(mq), 32, 2048));
        }
    }
}
