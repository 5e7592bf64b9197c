// Example: a back-office host that signs a user in, saves a shop category, a shop in it and a
// product of that shop through the library's Services, and prints what it reads back.
// Run `bash db/start.sh` first.
using System;
using System.Data;
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;
using ObteLix.O2O.Common.Role;
using ObteLix.O2O.Mall.Common.Enum;
using ObteLix.O2O.Mall.Common.Query;
using ObteLix.O2O.Mall.Entity;
using ObteLix.O2O.Mall.Service;

namespace ObteLix.O2O.Example
{
    public static class Program
    {
        /// <summary>
        /// The steps run in a fixed order. The account row and user id come first, then the
        /// category, shop and product, since each save takes the ID read from the entity saved
        /// before it: category.ID goes into the shop and shop.ID into the product.
        /// </summary>
        public static void Main()
        {
            // The host's part: the signed-in back-office user, an administrator.
            string account = "example-admin";
            // Deleting the account's row before inserting it lets the example run again without a
            // second row for the same account. The other inserted values are fixed.
            var pars = new ParameterList();
            pars.addParameter("@Account", SqlDbType.VarChar, 50, account);
            DataSource.Execute("DELETE FROM O2O_Property_Account WHERE Account = @Account INSERT INTO O2O_Property_Account(Account,Category,Status,CompanyID) VALUES (@Account,1,1,0)", pars);
            // A static, so it holds for every later call in the process, including the saves and
            // queries below.
            SystemUsers.UserID = 1;
            var admin = new AccountRole(account, null);

            var category = new ShopCategoryEntity { ParentID = 0, TypeName = "生鲜超市", OrderID = 1 };
            Check(new ShopCategoryService().Save(category), "shop category");

            // The time suffix gives each run its own shop name. For example, a run at 14:05:09
            // names it "阳光便利店 140509", and two runs within the same second reuse the name.
            var shop = new ShopEntity
            {
                ShopCategoryID = (int)category.ID,
                ShopName = "阳光便利店 " + DateTime.Now.ToString("HHmmss"),
                ContactPhone = "13800000000",
                LngLat = "120.15,30.28",
                IsSubmitCheck = ShopSubmitCheck.已审核,
                PayConfig = new PayConfigEntity(),
                WxPayConfig = new PayConfigEntity()
            };
            Check(new ShopService().Save(shop), "shop");

            var product = new ProductEntity { ShopID = (int)shop.ID, Name = "红富士苹果", Price = 12.5m, Stock = 100 };
            Check(new ProductService().Save(product), "product");

            Console.WriteLine("Shops:");
            var query = new ShopQuery(admin) { IsBind = null };
            foreach (ShopEntity s in new ShopService().GetList(query))
            {
                Console.WriteLine("  #{0} {1} ({2})", s.ID, s.ShopName, s.ShopCategoryName);
            }

            ProductEntity saved = new ProductService().Get((int)product.ID);
            Console.WriteLine("Product #{0}: {1}, price {2}, stock {3}, shop #{4}", saved.ID, saved.Name, saved.Price, saved.Stock, saved.ShopID);
        }

        /// <summary>
        /// Treats only Code 100 as success. Any other code throws with the Summary, for example
        /// "saving the shop failed: …", and that ends Main because nothing here catches it.
        /// </summary>
        private static void Check(ReturnCode rc, string what)
        {
            if (rc.Code != 100)
            {
                throw new Exception("saving the " + what + " failed: " + rc.Summary);
            }
        }
    }
}
