/*
 * Tests ApiHelper's term, bank-information and update-check requests against a TestServer. The
 * constructor points ApiHelper's static Method and Host at that server. Each test then sets the
 * canned Body and checks what ApiHelper parsed, along with the path and form body the server
 * received. Because these settings are static, every test instance points them again, and Dispose
 * stops the server after each test.
 */
using SnsPro.Helper;
using SnsPro.Models;
using System;
using Xunit;

namespace SnsPro.Tests
{
    /// <summary>
    /// The member server calls that do not touch Module_Main, with ApiHelper pointed at a local
    /// listener.
    /// </summary>
    public class ApiHelperTests : IDisposable
    {
        readonly TestServer server = new TestServer();

        public ApiHelperTests()
        {
            ApiHelper.Method = "http://";
            ApiHelper.Host = server.Host;
        }

        public void Dispose()
        {
            server.Dispose();
        }

        [Fact]
        public void GETTerm_reads_both_terms_and_gives_null_for_an_empty_or_malformed_answer()
        {
            server.Body = "{\"di_terms\":\"약관\",\"di_personal_information\":\"개인정보\"}";
            var terms = ApiHelper.GETTerm();

            Assert.Equal("약관", terms["di_terms"].ToString());
            Assert.Equal("개인정보", terms["di_personal_information"].ToString());
            Assert.Equal(ApiHelper.ControllerPath, server.Path);
            Assert.Equal("dbControl=getTerm&CLASS=" + ApiHelper.ClassName, server.RequestBody);

            // An empty answer and an HTML error page both give null rather than throwing.
            server.Body = "";
            Assert.Null(ApiHelper.GETTerm());
            server.Body = "<html>error</html>";
            Assert.Null(ApiHelper.GETTerm());
        }

        [Fact]
        public void GetBankInfo_reads_the_account_and_marks_a_malformed_answer()
        {
            server.Body = "{\"result\":\"Y\",\"data\":{\"account_holder\":\"홍길동\",\"account_number\":\"123-45\",\"bank_name\":\"은행\",\"di_kakao_url\":\"http://qr\"}}";
            RepData data = ApiHelper.GetBankInfo();
            var bank = (BankInformation)data.resultData;

            Assert.False(data.IsExcept);
            Assert.Equal("홍길동", bank.account_holder);
            Assert.Equal("123-45", bank.account_number);
            Assert.Equal("은행", bank.bank_name);
            Assert.Equal("http://qr", bank.qr);

            // A result of N is not treated as an error: IsExcept stays false and an empty
            // BankInformation comes back. Missing data fields or non-JSON do set IsExcept.
            server.Body = "{\"result\":\"N\"}";
            data = ApiHelper.GetBankInfo();
            Assert.False(data.IsExcept);
            Assert.Equal("", ((BankInformation)data.resultData).account_number);

            server.Body = "{\"result\":\"Y\",\"data\":{}}";
            Assert.True(ApiHelper.GetBankInfo().IsExcept);

            server.Body = "not json";
            Assert.True(ApiHelper.GetBankInfo().IsExcept);
        }

        [Fact]
        public void CheckUpdate_compares_the_version_and_keeps_the_update_address()
        {
            server.Body = "{\"ver_lite\":\"1.2.0.0\",\"updateFile\":\"http://down/setup.exe\"}";

            Assert.True(ApiHelper.CheckUpdate("Ver.1.2.0.0"));
            Assert.False(ApiHelper.CheckUpdate("Ver.1.1.0.0"));
            Assert.Equal("http://down/setup.exe", ApiHelper.UpdatePath);
            Assert.Contains("dbControl=getStartNewCheck", server.RequestBody);

            // An answer without ver_lite gives false.
            server.Body = "{\"result\":\"N\"}";
            Assert.False(ApiHelper.CheckUpdate("Ver.1.2.0.0"));
        }
    }
}
