/*
 * Checks the refusals ServerImpl raises, each compared only by its exception message. It covers
 * incomplete registration, differing passwords, a wrong password, an unknown user, a too-short
 * order id and too few points.
 */
using System;
using PointManage.Code;
using Xunit;

namespace PointManage.Tests {
    // Needs the points-server stand-in running (002_PointManage/run-site.sh starts it).
    public class ServerImplTests {
        private IService service = new ServerImpl();

        private static string Refusal(Action call) {
            // ThrowsAny accepts any exception type, so only the message text is pinned down.
            return Assert.ThrowsAny<Exception>(call).Message;
        }

        [Fact]
        public void RegistUserRefusesIncompleteAccountAndDifferentPasswords() {
            Assert.Equal("对不起，帐号信息不完整！", Refusal(() => service.RegistUser("", "a", "a", "", "", "", "")));
            Assert.Equal("对不起，帐号信息不完整！", Refusal(() => service.RegistUser("name", "a", null, "", "", "", "")));
            Assert.Equal("两次密码不正确，请重新输入！", Refusal(() => service.RegistUser("name", "a", "b", "", "", "", "")));
        }

        [Fact]
        public void LoginUserRefusesWrongPasswordAndUnknownUser() {
            Assert.Equal("用户名 或 密码错误，请查证！", Refusal(() => service.LoginUser("demo", "wrong")));
            Assert.Equal("帐号不存在", Refusal(() => service.QueryUser("nosuch" + Guid.NewGuid())));
        }

        [Fact]
        public void AddOrderRefusesOrderIdUnder13Characters() {
            // The id has 12 characters, one short of the 13-character minimum that the test name
            // states.
            Assert.Equal("订单号不正确，请重新输入！", Refusal(() => service.AddOrder("demo", "123456789012")));
        }

        [Fact]
        public void ConvertGoodRefusesTooFewPoints() {
            // A fresh random user is expected to start without enough points to redeem good 1.
            string name = "u" + Guid.NewGuid().ToString("N");
            service.RegistUser(name, "p", "p", "", "", "", "");
            Assert.Equal("积分不足", Refusal(() => service.ConvertGood("1", name, "")));
        }
    }
}
