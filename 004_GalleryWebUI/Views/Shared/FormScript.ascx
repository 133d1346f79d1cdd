<script>
    // Sends every action form (method="post") with XMLHttpRequest and shows the returned Message.
    // On success the browser goes to the form's data-next address, or reloads the page.
    document.addEventListener('submit', function (e) {
        var form = e.target;
        if (form.method.toLowerCase() != 'post') return;
        e.preventDefault();
        var xhr = new XMLHttpRequest();
        xhr.open('POST', form.action + (form.action.indexOf('?') < 0 ? '?' : '&') + '__AJAX=true');
        xhr.onload = function () {
            var result = JSON.parse(xhr.responseText);
            if (result.Message) alert(result.Message);
            if (result.Result != 0) return;
            if (form.getAttribute('data-next')) location.href = form.getAttribute('data-next');
            else location.reload();
        };
        xhr.send(new FormData(form));
    });
</script>
