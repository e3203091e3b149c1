// Invoice lists: the logged-in user's own invoices and the other users' invoices.
var app = angular.module('eBillingApp', []);

app.controller('InvoiceListCtrl', function ($scope, $http) {
    $http.get('/CommonPages/Invoice/pageLoadDetailsInvoiceList').then(function (res) {
        $scope.strError = res.data.strError;
        $scope.lstgroups = [{ title: 'My Invoices', id: 'ownInvoices', lst: res.data.lstownallow || [] },
            { title: 'Other Users\' Invoices', id: 'otherInvoices', lst: res.data.lstothersallow || [] }];
    });
});
