// Shared by the pages: posts a form's fields to Api.ashx.
function send(form) {
    return fetch("Api.ashx", { method: "POST", body: new URLSearchParams(new FormData(form)) }).then(function (r) { return r.text(); });
}

// On "success" calls done, else shows the answer as it came.
function post(form, done) {
    send(form).then(function (text) {
        if (text == "success") done(); else alert(text);
    });
    return false;
}
