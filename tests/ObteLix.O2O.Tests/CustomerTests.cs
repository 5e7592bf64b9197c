/*
 * Integration tests that drive OwnerDao and OwnerService against the database through TestDb,
 * covering owner accounts and profiles, verification codes, delivery addresses, bank cards, bound
 * houses, the notice inbox, feedback and app launches. Each test seeds its own rows with fresh
 * phone numbers and unique names, calls the method under test, then checks both the returned
 * DataTable and the tables themselves, read directly through Cell. Refusals go through Refusal,
 * which expects a plain Exception carrying the refusal text. A test that needs an SMS code must
 * call SendCode first, because the code is only known once it has been logged as a sent message.
 */
using System;
using System.Data;
using System.Linq;
using ObteLix.O2O.Common;
using ObteLix.O2O.Customer.Dao;
using ObteLix.O2O.Customer.Service;
using Xunit;

namespace ObteLix.O2O.Tests
{
    /// <summary>The resident app's calls on the O2O_Customer_* procedures.</summary>
    public class CustomerTests
    {
        /// <summary>
        /// xUnit builds a new class instance for each test, so each test gets its own OwnerDao.
        /// </summary>
        private readonly OwnerDao dao = new OwnerDao();
        // a code asked for as the app does, read from the SMS that was sent with the shipped text
        private string SendCode(string phone, byte type)
        {
            // Requesting the code also logs the outgoing message, which is the only place the test
            // can read the code from.
            dao.GetVerifyCode(new OwnerQueryBase { MobilePhone = phone, Type = type });
            string template = Convert.ToString(Cell("SELECT ParamValue FROM System_ParamValue WHERE ParamTypeID = '20000000' AND ParamValueID = '1' LIMIT 1"));
            string sms = Convert.ToString(Cell("SELECT Message FROM System_SmsLog WHERE Mobile = @p0 ORDER BY ID DESC LIMIT 1", phone));
            // The code sits in the message at the same offset as "{0}" in the template, so this
            // keeps the template's prefix the same length and assumes a six-character code. For
            // example, if "{0}" starts at index 7, the code is characters 7 through 12 of the
            // message. If the template has no "{0}", IndexOf gives -1 and Substring throws.
            return sms.Substring(template.IndexOf("{0}", StringComparison.Ordinal), 6);
        }

        private static int NewOwner(string phone, string password = "pw")
        {
            // Seeds an owner directly, with no code or procedure, using the phone as account and
            // nickname. Login later compares against this stored password.
            return (int)TestDb.Insert("INSERT INTO O2O_Customer_Owner(Account, MobilePhone, `Password`, NickName) VALUES (@p0, @p0, @p1, @p0)", phone, password);
        }

        private static int NewPrecinct(int companyId = 0)
        {
            // The precinct name is made unique per call, and the fixed service phone is what
            // registration hands back as ServiceCall.
            return (int)TestDb.Insert("INSERT INTO O2O_Property_Precinct(CompanyID, PrecinctName, ServiceCall, `Status`) VALUES (@p0, @p1, '0571-88886666', 1)", companyId, TestDb.Unique("小区"));
        }

        private static string Refusal(Func<object> call)
        {
            // xUnit's Assert.Throws matches the exact type, so a refusal must surface as
            // System.Exception itself and not a subclass. The message returned is the procedure's
            // refusal text, which the tests compare word for word.
            return Assert.Throws<Exception>(call).Message;
        }

        private static object Cell(string sql, params object[] values)
        {
            // Values bind by position to @p0, @p1 and so on. The helper is also used to run
            // UPDATEs whose result is ignored.
            return TestDb.Scalar(sql, values);
        }

        private static int Int(object value)
        {
            // Convert.ToInt32 accepts whatever numeric type the driver returns, such as long or
            // decimal, and turns null into 0.
            return Convert.ToInt32(value);
        }

        private DataTable Login(string account, string password)
        {
            return dao.OwnerLogin(new OwnerQueryBase { Account = account, Password = password });
        }

        // ---- J27 account and profile ----

        [Fact]
        public void AccountRun_RegisterLoginEditProfileChangePassword()
        {
            string phone = TestDb.NewPhone();
            // Type 1 requests a registration code. The same test class later shows type 2 serving
            // password resets and type 3 serving a phone change.
            string code = SendCode(phone, 1);
            DataTable registered = dao.OwnerRegister(new OwnerQueryBase { MobilePhone = phone, SMSCode = code, Password = "Secret1" });
            int ownerId = Int(registered.Rows[0]["OwnerID"]);

            // the password is compared exactly, case included
            Assert.Equal("密码错误！", Refusal(() => Login(phone, "secret1")));
            // The exact-case password logs in and returns the same owner ID that registration
            // produced.
            Assert.Equal(ownerId, Int(Login(phone, "Secret1").Rows[0]["OwnerID"]));

            dao.ModifyOwnerInfo(new OwnerInfoQuery { OwnerID = ownerId, NickName = "小王", OwnerName = "王小二", Sex = 2, Birthday = "1988-08-18" });
            DataRow info = dao.GetOwnerInfo(new HouseQueryBase { OwnerID = ownerId }).Rows[0];
            // Sex 2 reads back as SexName "女", and the birthday comes back as the same yyyy-MM-dd
            // string.
            Assert.Equal(new object[] { "小王", "王小二", "女", "1988-08-18", phone },
                new[] { info["NickName"], info["OwnerName"], info["SexName"], info["Birthday"], info["MobilePhone"] });

            dao.OwnerModifyPassword(new OwnerQueryBase { OwnerID = ownerId, OldPassword = "Secret1", NewPassword = "Secret2" });
            // Once changed, the old password is refused with the same message as any wrong
            // password.
            Assert.Equal("密码错误！", Refusal(() => Login(phone, "Secret1")));
            Assert.Equal(ownerId, Int(Login(phone, "Secret2").Rows[0]["OwnerID"]));
        }

        [Fact]
        public void Registration_WithHouse_BindsDefaultAddress_EarnsRegisterPoints()
        {
            int companyId = (int)TestDb.Insert("INSERT INTO O2O_Property_Company(CompanyName, ContractPhone) VALUES (@p0, '400-800-1234')", TestDb.Unique("物业"));
            int precinctId = NewPrecinct(companyId);
            // Deriving the house ID from the new precinct ID keeps it distinct across runs. For
            // example, precinct 42 gives house 700042.
            long houseId = 700000 + precinctId;
            TestDb.Insert("INSERT INTO O2O_Property_HouseInfo(PrecinctID, HouseID, HouseName) VALUES (@p0, @p1, '3幢2单元501')", precinctId, houseId);
            Func<object> setting = () => Cell("SELECT SettingValue FROM O2O_Customer_Point_Setting WHERE SettingKey = 'RegisterPoint' ORDER BY ID DESC LIMIT 1");
            // The RegisterPoint setting is seeded at 10 only when none exists. The newest row by
            // ID is the one read.
            if (setting() == null)
            {
                TestDb.Insert("INSERT INTO O2O_Customer_Point_Setting(SettingName, SettingKey, SettingValue) VALUES ('用户注册积分', 'RegisterPoint', 10)");
            }
            int points = Int(setting());
            string phone = TestDb.NewPhone();

            DataRow owner = dao.OwnerRegister(new OwnerQueryBase
            {
                MobilePhone = phone, SMSCode = SendCode(phone, 1), Password = "pw", HouseID = houseId,
                CustomerName = "赵六", IDNumber = "330106199001011234", PrecinctID = precinctId
            }).Rows[0];
            int ownerId = Int(owner["OwnerID"]);

            // Registration with a house returns the precinct, that precinct's ServiceCall and the
            // company's ContractPhone as CompanyCall.
            Assert.Equal(new object[] { precinctId, "0571-88886666", "400-800-1234" }, new[] { Int(owner["PrecinctID"]), owner["ServiceCall"], owner["CompanyCall"] });
            DataRow found = dao.CheckMobilePhoneIsExist(phone).Rows[0];
            Assert.Equal(new object[] { "赵六", "3幢2单元501", houseId }, new[] { found["CustomerName"], found["HouseName"], Convert.ToInt64(found["HouseID"]) });
            // An unused phone gives an empty table rather than a refusal.
            Assert.Empty(dao.CheckMobilePhoneIsExist(TestDb.NewPhone()).Rows.Cast<DataRow>());
            Assert.Equal("330106199001011234", Cell("SELECT IDNumber FROM O2O_Customer_Owner WHERE ID = @p0", ownerId));
            // Registering with a house creates exactly one owner address row for it, marked as
            // default.
            Assert.Equal(1, Int(Cell("SELECT COUNT(1) FROM O2O_Customer_OwnerAddress WHERE OwnerID = @p0 AND HouseID = @p1 AND IsDefault = 1", ownerId, houseId)));

            // points: as the ledger says, and as the setting (unless another test just changed it)
            int total = Int(Cell("SELECT TotalPoint FROM O2O_Customer_Owner WHERE ID = @p0", ownerId));
            // Only ledger rows of ProcessType 1 are summed. IFNULL makes an empty ledger read as
            // 0, so an owner with no points still matches a TotalPoint of 0.
            Assert.Equal(total, Int(Cell("SELECT IFNULL(SUM(ProcessNum), 0) FROM O2O_Customer_Point_Record WHERE OwnerID = @p0 AND ProcessType = 1", ownerId)));
            // The setting is read again here and compared with the value from before registration.
            if (points == Int(setting()))
            {
                Assert.Equal(points, total);
            }
        }

        [Fact]
        public void VerifyCodes_WrongStaleSupersededOrOtherPurposeCodesAreRefused()
        {
            string phone = TestDb.NewPhone();
            Func<string, object> register = code => dao.OwnerRegister(new OwnerQueryBase { MobilePhone = phone, SMSCode = code, Password = "pw" });

            // A reset code (type 2) for an unregistered phone is refused, and so is an unknown
            // type 0.
            Assert.Equal("该手机号码未注册！", Refusal(() => dao.GetVerifyCode(new OwnerQueryBase { MobilePhone = phone, Type = 2 })));
            Assert.Equal("验证码类型不正确！", Refusal(() => dao.GetVerifyCode(new OwnerQueryBase { MobilePhone = phone, Type = 0 })));
            // Neither refused request leaves an SMS log row.
            Assert.Equal(0, Int(Cell("SELECT COUNT(1) FROM System_SmsLog WHERE Mobile = @p0", phone)));

            string first = SendCode(phone, 1);
            string latest = SendCode(phone, 1);
            // Two requests may yield the same code, and then nothing can be learned about
            // superseding, so the check runs only when the codes differ.
            if (first != latest)
            {
                Assert.Equal("验证码错误！", Refusal(() => register(first)));
            }
            // Changing only the first digit guarantees a code that differs from latest. For
            // example, "123456" becomes "923456" and "912345" becomes "012345".
            string wrong = (latest[0] == '9' ? "0" : "9") + latest.Substring(1);
            Assert.Equal("验证码错误！", Refusal(() => register(wrong)));
            // Every code row for the phone is backdated, so that its expiry time lies in the past.
            // Scalar is used only to run the UPDATE.
            TestDb.Scalar("UPDATE O2O_Customer_VerifyCode SET CreateTime = NOW() - INTERVAL 11 MINUTE, ExpireTime = NOW() - INTERVAL 1 MINUTE WHERE MobilePhone = @p0", phone);
            Assert.Equal("验证码已过期，请重新获取！", Refusal(() => register(latest)));

            // A code requested after the expiry is accepted, so the expired rows do not block a
            // new one.
            string fresh = SendCode(phone, 1);
            register(fresh);
            Assert.Equal("该手机号码已注册！", Refusal(() => register(fresh)));
            // Once the phone is registered, asking for another registration code is refused before
            // any SMS is sent.
            Assert.Equal("该手机号码已注册！", Refusal(() => dao.GetVerifyCode(new OwnerQueryBase { MobilePhone = phone, Type = 1 })));
            // a register code does not reset a password
            Assert.Equal("验证码错误！", Refusal(() => dao.OwnerResetPassword(new OwnerQueryBase { MobilePhone = phone, SMSCode = fresh, Password = "x" })));
        }

        [Fact]
        public void ResetPassword_TakesACodeOnce()
        {
            string phone = TestDb.NewPhone();
            // The owner is seeded directly so that a type 2 code can be requested for this phone.
            NewOwner(phone, "old");
            string code = SendCode(phone, 2);

            dao.OwnerResetPassword(new OwnerQueryBase { MobilePhone = phone, SMSCode = code, Password = "new" });

            Assert.NotEmpty(Login(phone, "new").Rows.Cast<DataRow>());
            // Reusing the same reset code is reported as a wrong code, not as an expired one.
            Assert.Equal("验证码错误！", Refusal(() => dao.OwnerResetPassword(new OwnerQueryBase { MobilePhone = phone, SMSCode = code, Password = "again" })));
            // The refused second reset left the password from the first reset in place.
            Assert.Equal("new", Cell("SELECT `Password` FROM O2O_Customer_Owner WHERE MobilePhone = @p0", phone));
        }

        [Fact]
        public void ChangeMobilePhone_MovesAccountAndDeviceToken_LogoutDropsToken()
        {
            string phone = TestDb.NewPhone(), newPhone = TestDb.NewPhone(), client = TestDb.Unique("cid");
            int ownerId = NewOwner(phone);
            // The push token row is keyed "1_" followed by the phone, and the phone change is
            // expected to rewrite that key.
            TestDb.Insert("INSERT INTO System_MobileTokenKey(UserIDMac, PushClientID) VALUES (@p0, @p1)", "1_" + phone, client);
            // The type 3 code goes to the new phone, not the old one.
            string code = SendCode(newPhone, 3);
            Func<string, object> change = oldPhone => dao.OwnerChangeMobilePhone(new OwnerQueryBase { OwnerID = ownerId, MobilePhone = oldPhone, NewMobilePhone = newPhone, SMSCode = code });

            // Passing the new phone as the old one is refused, because the old phone must match
            // the owner's current number.
            Assert.Equal("原手机号码不正确！", Refusal(() => change(newPhone)));
            change(phone);

            Assert.Equal(ownerId, Int(Login(newPhone, "pw").Rows[0]["OwnerID"]));
            // The old phone no longer names any account.
            Assert.Equal("该账号不存在！", Refusal(() => Login(phone, "pw")));
            Assert.Equal("1_" + newPhone, Cell("SELECT UserIDMac FROM System_MobileTokenKey WHERE PushClientID = @p0", client));

            dao.OwnerLogout(new O2OQueryEntity { OwnerID = ownerId });
            // After logout, looking up the token by its client ID returns no value.
            Assert.Null(Cell("SELECT UserIDMac FROM System_MobileTokenKey WHERE PushClientID = @p0", client));
            // The negated ID is used as an ID that no owner has, here and in the later tests.
            Assert.Equal("该业主不存在！", Refusal(() => dao.OwnerLogout(new O2OQueryEntity { OwnerID = -ownerId })));
        }

        [Fact]
        public void UploadHeadAndPushSwitch_ChangeTheProfile()
        {
            string phone = TestDb.NewPhone();
            int ownerId = NewOwner(phone);

            // UploadHead returns a file ID, which login then reports as LogoUrl in text form.
            long fileId = Convert.ToInt64(dao.UploadHead(new HouseQueryBase { OwnerID = ownerId }).Rows[0]["FileID"]);
            dao.SwitchIsReceivePush(new QueryCode8067 { OwnerID = ownerId, IsReceivePush = 0 });

            DataRow login = Login(phone, "pw").Rows[0];
            Assert.Equal(fileId.ToString(), login["LogoUrl"]);
            Assert.Equal(0, Int(login["IsReceivePush"]));
            // IsReceivePush accepts 0, as set above, but refuses 2.
            Assert.Equal("推送设置不正确！", Refusal(() => dao.SwitchIsReceivePush(new QueryCode8067 { OwnerID = ownerId, IsReceivePush = 2 })));
        }

        [Fact]
        public void ProfileEdits_RefuseBadValuesAndUnknownOwners()
        {
            int ownerId = NewOwner(TestDb.NewPhone());
            dao.ModifyOwnerInfo(new OwnerInfoQuery { OwnerID = ownerId, NickName = "甲", OwnerName = "乙", Sex = 1, Birthday = "1990-01-02" });

            // 30 February is not a real date, so the birthday check is refused even though the
            // string has the right shape.
            Assert.Equal("生日格式不正确！", Refusal(() => dao.ModifyOwnerInfo(new OwnerInfoQuery { OwnerID = ownerId, NickName = "丙", Birthday = "1990-02-30" })));
            Assert.Equal("性别不正确！", Refusal(() => dao.ModifyOwnerInfo(new OwnerInfoQuery { OwnerID = ownerId, NickName = "丙", Sex = 7 })));
            Assert.Equal("该业主不存在！", Refusal(() => dao.ModifyOwnerInfo(new OwnerInfoQuery { OwnerID = -ownerId, NickName = "丙" })));
            Assert.Equal("该业主不存在！", Refusal(() => dao.GetOwnerInfo(new HouseQueryBase { OwnerID = -ownerId })));
            // The old-password check is case-sensitive, so "PW" does not match "pw".
            Assert.Equal("原密码错误！", Refusal(() => dao.OwnerModifyPassword(new OwnerQueryBase { OwnerID = ownerId, OldPassword = "PW", NewPassword = "x" })));
            DataRow kept = dao.GetOwnerInfo(new HouseQueryBase { OwnerID = ownerId }).Rows[0];
            // None of the refused edits changed the profile: the values from the first edit
            // remain, and Sex 1 reads as "男".
            Assert.Equal(new object[] { "甲", "男", "1990-01-02" }, new[] { kept["NickName"], kept["SexName"], kept["Birthday"] });
        }

        // ---- J28 delivery addresses ----

        private OwnerDeliveryAddressQuery Delivery(int ownerId, string name, byte isDefault = 0, int provinceId = 0, int cityId = 0)
        {
            // Every address shares one contact phone, and the street text is built from the
            // contact name. Province and city default to 0, meaning no area.
            return new OwnerDeliveryAddressQuery { OwnerID = ownerId, ContactName = name, ContactPhone = "13800000000", ProvinceID = provinceId, CityID = cityId, Address = name + "路1号", IsDefault = isDefault };
        }

        [Fact]
        public void DeliveryAddresses_DefaultFirstWithAreaNames_EditAndDelete()
        {
            int ownerId = NewOwner(TestDb.NewPhone());
            int province = (int)TestDb.Insert("INSERT INTO System_Area(AreaName, AreaCode) VALUES ('浙江省', @p0)", TestDb.Unique("A"));
            int city = (int)TestDb.Insert("INSERT INTO System_Area(AreaName, AreaCode) VALUES ('杭州市', @p0)", TestDb.Unique("A"));
            var listOf = new Func<DataRow[]>(() => dao.GetOwnerDeliveryAddressList(new HouseQueryBase { OwnerID = ownerId }).Rows.Cast<DataRow>().ToArray());

            int a = Int(dao.AddOwnerDeliveryAddress(Delivery(ownerId, "甲", 0, province, city)).Rows[0]["DeliveryAddressID"]);
            int b = Int(dao.AddOwnerDeliveryAddress(Delivery(ownerId, "乙", 1)).Rows[0]["DeliveryAddressID"]);

            DataRow[] list = listOf();
            // The default address is listed first even though it was added second.
            Assert.Equal(new[] { b, a }, list.Select(r => Int(r["DeliveryAddressID"])));
            Assert.Equal(new[] { 1, 0 }, list.Select(r => Int(r["IsDefault"])));
            // Only address a was given area IDs, and the list resolves them to names from
            // System_Area.
            Assert.Equal(new object[] { "浙江省", "杭州市" }, new[] { list[1]["ProvinceName"], list[1]["CityName"] });

            var edit = Delivery(ownerId, "甲改", 1, province, city);
            edit.DeliveryAddressID = a;
            dao.ModifyOwnerDeliveryAddress(edit);
            list = listOf();
            // Making a the default moves it to the head of the list and clears b's default flag,
            // so only one default remains.
            Assert.Equal(new object[] { a, "甲改", 1, 0 }, new object[] { Int(list[0]["DeliveryAddressID"]), list[0]["ContactName"], Int(list[0]["IsDefault"]), Int(list[1]["IsDefault"]) });

            dao.DeleteOwnerDeliveryAddress(new OwnerDeliveryAddressQuery { DeliveryAddressID = a });
            list = listOf();
            Assert.Equal(b, Int(list.Single()["DeliveryAddressID"]));
            // Deleting the default address leaves b marked as default again.
            Assert.Equal(1, Int(list.Single()["IsDefault"]));
        }

        [Fact]
        public void DeliveryAddresses_RefuseOtherOwnersAddressAndMissingFields()
        {
            int ownerId = NewOwner(TestDb.NewPhone()), otherId = NewOwner(TestDb.NewPhone());
            int a = Int(dao.AddOwnerDeliveryAddress(Delivery(ownerId, "甲")).Rows[0]["DeliveryAddressID"]);
            var foreign = Delivery(otherId, "乙");
            foreign.DeliveryAddressID = a;

            // Another owner's address is reported as not existing rather than as belonging to
            // someone else.
            Assert.Equal("该配送地址不存在！", Refusal(() => dao.ModifyOwnerDeliveryAddress(foreign)));
            Assert.Equal("联系人不能为空！", Refusal(() => dao.AddOwnerDeliveryAddress(Delivery(ownerId, ""))));
            Assert.Equal("该业主不存在！", Refusal(() => dao.AddOwnerDeliveryAddress(Delivery(-ownerId, "丙"))));
            dao.DeleteOwnerDeliveryAddress(new OwnerDeliveryAddressQuery { DeliveryAddressID = a });
            // A second delete of the same ID is refused, so deletes are not silently repeated.
            Assert.Equal("该配送地址不存在！", Refusal(() => dao.DeleteOwnerDeliveryAddress(new OwnerDeliveryAddressQuery { DeliveryAddressID = a })));
        }

        // ---- J29 bank cards ----

        private CustomerBankCard Card(int ownerId, string number)
        {
            // All test cards share the same holder details, and only the owner and card number
            // vary.
            return new CustomerBankCard { OwnerID = ownerId, BankCardNo = number, PersonName = "张三", PhoneNo = "13800000000", IDCardNo = "330106", BankType = "ICBC" };
        }

        [Fact]
        public void BankCards_BindListDetailPayRecordsUnbind()
        {
            int ownerId = NewOwner(TestDb.NewPhone());
            int card = Int(dao.AddOwnerBankCard(Card(ownerId, "6222020200112233")).Rows[0]["ID"]);

            DataRow listed = dao.GetOwnerBankCardList(new QueryCode8085 { OwnerID = ownerId }).Rows.Cast<DataRow>().Single();
            Assert.Equal(new object[] { card, "6222020200112233", "ICBC" }, new[] { Int(listed["ID"]), listed["BankCardNo"], listed["BankType"] });
            Assert.Equal("张三", dao.GetOwnerBankCardDetail(card).Rows[0]["PersonName"]);

            dao.AddOwnerBankCardPayRecord(new CustomerBankCardPayRecord { BankCardID = card, OrderID = 5001, Status = 1, MessageSeq = "SEQ-1" });
            dao.AddOwnerBankCardPayRecord(new CustomerBankCardPayRecord { BankCardID = card, OrderID = 5002, Status = 2, MessageSeq = "SEQ-2" });
            // Passing an order ID narrows the pay records to that order.
            DataRow paid = dao.GetOwnerBankCardPayRecordList(card, 5001).Rows.Cast<DataRow>().Single();
            Assert.Equal(new object[] { 1, "SEQ-1" }, new[] { Int(paid["Status"]), paid["MessageSeq"] });
            // Order ID 0 applies no order filter, so both records come back.
            Assert.Equal(2, dao.GetOwnerBankCardPayRecordList(card, 0).Rows.Count);

            dao.DeleteOwnerBankCard(new QueryCode8087 { OwnerBankCardID = card, OwnerID = ownerId });
            Assert.Empty(dao.GetOwnerBankCardList(new QueryCode8085 { OwnerID = ownerId }).Rows.Cast<DataRow>());
            // After unbinding, the card's detail is refused as not existing.
            Assert.Equal("该银行卡不存在！", Refusal(() => dao.GetOwnerBankCardDetail(card)));
        }

        [Fact]
        public void BankCards_RefuseDuplicatesAndOtherOwnersCards()
        {
            int ownerId = NewOwner(TestDb.NewPhone()), otherId = NewOwner(TestDb.NewPhone());
            int card = Int(dao.AddOwnerBankCard(Card(ownerId, "6222020200445566")).Rows[0]["ID"]);

            // Binding the same number a second time for the same owner is refused.
            Assert.Equal("该银行卡已绑定！", Refusal(() => dao.AddOwnerBankCard(Card(ownerId, "6222020200445566"))));
            // Only the owning owner can unbind a card.
            Assert.Equal("该银行卡不存在！", Refusal(() => dao.DeleteOwnerBankCard(new QueryCode8087 { OwnerBankCardID = card, OwnerID = otherId })));
            Assert.Equal("该银行卡不存在！", Refusal(() => dao.AddOwnerBankCardPayRecord(new CustomerBankCardPayRecord { BankCardID = -card, OrderID = 1, Status = 1 })));
            // The card row is still there after the refused unbind.
            Assert.Equal(1, Int(Cell("SELECT COUNT(1) FROM O2O_Customer_BankCard WHERE ID = @p0", card)));
        }

        // ---- J18 app side: owner houses ----

        [Fact]
        public void OwnerAddresses_AddListDetailSetDefaultDelete()
        {
            int ownerId = NewOwner(TestDb.NewPhone());
            // Each house ID below is inserted into its own precinct.
            int p1 = NewPrecinct(), p2 = NewPrecinct();
            TestDb.Insert("INSERT INTO O2O_Property_HouseInfo(PrecinctID, HouseID, HouseName) VALUES (@p0, 81, '1幢101'), (@p1, 82, '2幢202')", p1, p2);
            var service = new OwnerService();
            Func<int> precinctOf = () => Int(Cell("SELECT PrecinctID FROM O2O_Customer_Owner WHERE ID = @p0", ownerId));

            int first = Int(service.AddOwnerAddress(new QueryCode8009 { OwnerID = ownerId, HouseID = 81, PrecinctID = p1, OwnerName = "钱七" }).Rows[0]["AddressID"]);
            int second = Int(service.AddOwnerAddress(new QueryCode8009 { OwnerID = ownerId, HouseID = 82, PrecinctID = p2, OwnerName = "钱七" }).Rows[0]["AddressID"]);

            int total;
            // With one row per page, total still counts both addresses.
            DataTable page = dao.GetOwnerAddressList(new O2OQueryEntity { OwnerID = ownerId, PageIndex = 0, PageSize = 1 }, out total);
            Assert.Equal(2, total);
            Assert.Equal(new object[] { first, "1幢101" }, new[] { Int(page.Rows[0]["AddressID"]), page.Rows[0]["Address"] });
            // Adding the second house did not change the owner's precinct, which still comes from
            // the first.
            Assert.Equal(p1, precinctOf());
            // the address is the house name, which already holds the whole address
            DataRow detail = dao.GetOwnerAddressDetail(new AddressQueryBase { AddressID = second }).Rows[0];
            // A newly bound house reads as not verified and carries its own precinct.
            Assert.Equal(new object[] { "2幢202", "未认证", p2 }, new[] { detail["Address"], detail["StatusName"], Int(detail["PrecinctID"]) });

            dao.ModifyOwnerAddress(new AddressQueryBase { OwnerID = ownerId, AddressID = second, HouseID = 82 });
            // Page 1 now holds first, which page 0 held before, so modifying second moved it ahead
            // in the list.
            page = dao.GetOwnerAddressList(new O2OQueryEntity { OwnerID = ownerId, PageIndex = 1, PageSize = 1 }, out total);
            Assert.Equal(first, Int(page.Rows.Cast<DataRow>().Single()["AddressID"]));
            // Modifying an address also switches the owner's precinct to that address's precinct.
            Assert.Equal(p2, precinctOf());

            dao.DeleteOwnerAddress(new AddressQueryBase { OwnerID = ownerId, AddressID = second });
            // Paging is left at the O2OQueryEntity defaults here, and only the total is checked.
            page = dao.GetOwnerAddressList(new O2OQueryEntity { OwnerID = ownerId }, out total);
            Assert.Equal(1, total);
            // Deleting second moves the owner's precinct back to the remaining address's precinct.
            Assert.Equal(p1, precinctOf());
        }

        [Fact]
        public void OwnerAddresses_RefuseUnknownOwnerDuplicateHouseAndOtherOwnersAddress()
        {
            int ownerId = NewOwner(TestDb.NewPhone()), otherId = NewOwner(TestDb.NewPhone());
            int precinct = NewPrecinct();
            var service = new OwnerService();
            // The house is not inserted into HouseInfo, and binding it still succeeds.
            int address = Int(service.AddOwnerAddress(new QueryCode8009 { OwnerID = ownerId, HouseID = 91, PrecinctID = precinct }).Rows[0]["AddressID"]);

            Assert.Equal("该房屋已绑定！", Refusal(() => service.AddOwnerAddress(new QueryCode8009 { OwnerID = ownerId, HouseID = 91, PrecinctID = precinct })));
            Assert.Equal("该业主不存在！", Refusal(() => service.AddOwnerAddress(new QueryCode8009 { OwnerID = -ownerId, HouseID = 92, PrecinctID = precinct })));
            Assert.Equal("该地址不存在！", Refusal(() => dao.ModifyOwnerAddress(new AddressQueryBase { OwnerID = otherId, AddressID = address })));
            Assert.Equal("该地址不存在！", Refusal(() => dao.DeleteOwnerAddress(new AddressQueryBase { OwnerID = otherId, AddressID = address })));
            Assert.Equal(1, Int(Cell("SELECT COUNT(1) FROM O2O_Customer_OwnerAddress WHERE ID = @p0", address)));
        }

        // ---- J16 app side: notice inbox ----

        private static int Notice(int precinctId, byte category, string title, int status, string published)
        {
            // published is spliced into the SQL as an interval: "-2 HOUR" places PublishTime two
            // hours back, and "1 MINUTE" places it a minute ahead.
            int id = (int)TestDb.Insert("INSERT INTO O2O_Property_Notice(Category, Title, `Status`, PublishTime, RuleCategory) VALUES (@p0, @p1, @p2, NOW() + INTERVAL " + published + ", 1)", category, title, status);
            // A notice reaches a precinct only through this relation row.
            TestDb.Insert("INSERT INTO O2O_Property_PrecinctNoticeRelation(NoticeID, PrecinctID) VALUES (@p0, @p1)", id, precinctId);
            return id;
        }

        [Fact]
        public void NoticeInbox_PublishedNoticesOfTheOwnersPrecinct_CountIsUnread()
        {
            int precinct = NewPrecinct(), elsewhere = NewPrecinct();
            int ownerId = NewOwner(TestDb.NewPhone());
            // The inbox follows the owner's precinct, so it is set directly here.
            TestDb.Scalar("UPDATE O2O_Customer_Owner SET PrecinctID = @p0 WHERE ID = @p1", precinct, ownerId);
            int older = Notice(precinct, 1, "停水通知", 1, "-2 HOUR");
            int newer = Notice(precinct, 2, "社区活动", 1, "-1 HOUR");
            Notice(precinct, 1, "草稿", 0, "-1 HOUR");
            Notice(elsewhere, 1, "别的小区", 1, "-1 HOUR");
            // Rich text of TypeID 5 whose TargetID is the notice ID supplies that notice's
            // DetailText.
            TestDb.Insert("INSERT INTO O2O_System_RichText(TypeID, TargetID, Content) VALUES (5, @p0, '<p>明日停水</p>')", older);
            Func<int> unread = () => Int(dao.GetOwnerNoticeCount(new HouseQueryBase { OwnerID = ownerId }).Rows[0]["Count"]);

            // The draft (status 0) and the other precinct's notice are not counted.
            Assert.Equal(2, unread());
            int total;
            DataTable page = dao.GetOwnerNoticeList(new NoticeQuery { OwnerID = ownerId, PrecinctID = precinct, PageIndex = 1, PageSize = 1 }, out total);
            Assert.Equal(2, total);
            // With one row per page, page 1 returns the older notice together with its rich-text
            // body.
            Assert.Equal(new object[] { older, "<p>明日停水</p>" }, new[] { Int(page.Rows[0]["NoticeID"]), page.Rows[0]["DetailText"] });
            // Filtering by Category 2 leaves only the newer notice.
            page = dao.GetOwnerNoticeList(new NoticeQuery { OwnerID = ownerId, Category = 2 }, out total);
            Assert.Equal(newer, Int(page.Rows.Cast<DataRow>().Single()["NoticeID"]));

            // Both notices were returned by the list calls above, and now neither counts as
            // unread.
            Assert.Equal(0, unread());
            Notice(precinct, 1, "新公告", 1, "1 MINUTE");
            // A notice whose PublishTime is a minute ahead is already counted.
            Assert.Equal(1, unread());
        }

        // ---- J36 feedback and app launches ----

        [Fact]
        public void FeedbackAndLaunch_AreRecorded()
        {
            int ownerId = NewOwner(TestDb.NewPhone());
            string title = TestDb.Unique("建议");

            // Feedback is matched later by the unique title, so runs do not see each other's rows.
            dao.Dao8038(new QueryCode8038 { OwnerID = ownerId, Title = title, ContactInfo = "qq:1234", Content = "希望增加夜间配送" });
            // OperationAction 0 is written together with the device and app details.
            dao.Dao8039(new QueryCode8039 { OwnerID = ownerId, OperationAction = 0, DeviceName = "iPhone", DeviceOS = "iOS", OSVersion = "17", AppName = "智小区", AppVersion = "2.1" });

            Assert.Equal("希望增加夜间配送", Cell("SELECT Content FROM O2O_System_AppFeedback WHERE OwnerID = @p0 AND Title = @p1", ownerId, title));
            Assert.Equal("2.1", Cell("SELECT AppVersion FROM O2O_System_AppLaunch WHERE OwnerID = @p0 AND OperationAction = 0 AND DeviceName = 'iPhone'", ownerId));
            // Recording a launch also stamps the owner's LastLaunchDate within the last minute.
            Assert.Equal(1, Int(Cell("SELECT COUNT(1) FROM O2O_Customer_Owner WHERE ID = @p0 AND LastLaunchDate > NOW() - INTERVAL 1 MINUTE", ownerId)));
            // Feedback without content is refused.
            Assert.Equal("反馈内容不能为空！", Refusal(() => dao.Dao8038(new QueryCode8038 { OwnerID = ownerId, Title = title })));
        }
    }
}
