// Order dashboard, process order and printed order pages.
var app = angular.module('eBillingApp', ['ngSanitize']);

app.controller('OrderListCtrl', function ($scope, $http, $filter) {
    $scope.objsearch = {};
    $scope.Orderlist = [];

    $scope.loadCounts = function () {
        $http.get('/CommonPages/Order/pageLoadgetCountdtls').then(function (res) {
            $scope.Countdtls = res.data.Countdtls;
        });
    };
    $scope.loadCounts();
    $http.get('/CommonPages/Order/pageLoadOrderlst').then(function (res) {
        $scope.OrderStatuslist = res.data.OrderStatuslist || [];
    });

    $scope.populateOrders = function (strStatusID) {
        $scope.intorderstatusid = strStatusID;
        $http.get('/CommonPages/Order/populateorderlist', { params: { intorderstatusid: strStatusID } }).then(function (res) {
            $scope.Orderlist = res.data.Orderlist || [];
        });
    };

    $scope.searchOrders = function () {
        var objS = angular.copy($scope.objsearch);
        objS.orderdate = objS.orderdate ? $filter('date')(objS.orderdate, 'yyyy-MM-dd') : '';
        ['orderid', 'orderstatus', 'custid', 'custname', 'custmobile'].forEach(function (strKey) { objS[strKey] = objS[strKey] ? String(objS[strKey]) : ''; });
        $scope.intorderstatusid = null;
        $http.post('/CommonPages/Order/populatesearchorderlist', objS).then(function (res) {
            $scope.Orderlist = res.data.Orderlist || [];
        });
    };

    $scope.removeOrder = function (objO) {
        if (!window.confirm('Remove order ' + objO.order_id + '?')) return;
        $http.post('/CommonPages/Order/removeorderdtls', null, { params: { orderiddtls: objO.order_id, intorderstatusid: $scope.intorderstatusid || 0 } }).then(function (res) {
            $scope.Orderlist = $scope.intorderstatusid ? (res.data.Orderlist || []) : $scope.Orderlist.filter(function (objL) { return objL !== objO; });
            $scope.loadCounts();
        });
    };
});

app.controller('OrderDetailsCtrl', function ($scope, $http) {
    var strUrl = window.location.pathname.toLowerCase().indexOf('/printorder/') > 0 ? '/CommonPages/Order/getOrderDetails' : '/CommonPages/Order/pageLoadProcessOrderdtls';
    $http.get(strUrl, { params: { struripath: window.location.pathname } }).then(function (res) {
        $scope.objorder = res.data.OrderDtlsList;
        $scope.productlist = res.data.productlist || ($scope.objorder ? $scope.objorder.productdetails : []);
        $scope.statuslist = res.data.statuslist;
    });
    if (strUrl.indexOf('pageLoadProcessOrderdtls') > 0) {
        $http.get('/CommonPages/Order/pageLoadDelivaryDetails').then(function (res) { $scope.DelSlotList = res.data.DelSlotList; });
        $http.get('/CommonPages/Order/pageLoadDelivaryBoyDetails').then(function (res) { $scope.DelBoyList = res.data.DelBoyList; });
    }
    $scope.printOrder = function () { window.print(); };
});
